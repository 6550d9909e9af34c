/*
 * A MonoBehaviour component with no members, so it holds no state and runs nothing.
 */
using UnityEngine;
using Galaxy.Api;

public class SteamWorkshopManager : MonoBehaviour
{

}
