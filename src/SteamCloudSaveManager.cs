/*
 * An empty MonoBehaviour component that declares no fields, methods or Unity callbacks.
 */
using Ionic.Zip;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SteamCloudSaveManager : MonoBehaviour
{
}
