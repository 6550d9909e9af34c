/*
 * Holds Unity-serialized references, set in the Inspector, to upload-screen GameObjects and a
 * preview Texture; declares no methods.
 */
using UnityEngine;

public class SteamWorkshopUploadController : MonoBehaviour
{
	public GameObject m_textFieldFolder;

	public GameObject m_textFieldName;

	public GameObject m_textFieldDescription;

	public GameObject m_imagePreview;

	public GameObject m_textPreviewHint;

	public GameObject m_textPublishedItemID;

	public GameObject m_browseButton;

	public GameObject m_uploadScenarioButton;

	public GameObject m_uploadModButton;

	public GameObject m_cancelButton;

	public GameObject m_uploadButton;

	public GameObject m_rightPanelUpload;

	public GameObject m_rightPanelInfo;

	public GameObject m_cover;

	public Texture m_texturePreview;

	/// <summary>
	/// Private and without SerializeField, so Unity does not serialize it; starts as null.
	/// </summary>
	private string m_currentDirectory;
}
