using UnityEngine;
using UnityEngine.UI;

public class BannerPanelController : MonoBehaviour
{
    public string m_tweakable;
    public string m_link;
    public GameObject m_button;

    // Start is called before the first frame update
    void Start()
    {
        // Requires m_button to carry a Button component.
        m_button.GetComponent<Button>().onClick.AddListener(() =>
        {
            AnalyticsManager.Instance.CreateEvent("game.LinkClicked", m_link, 0);
            Application.OpenURL(m_link);
        });
    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame, so the banner hides on the first frame the tweakable entry exists;
        // once inactive, Update stops running and it stays hidden.
        if (Database.Instance.GetEntry<GameDBTweakableInt>(m_tweakable) != null)
        {
            this.gameObject.SetActive(false);
        }
    }
}
