using UnityEngine;
using CommonLib.UI.UGUILibrary;

/// <summary>
/// ショップ画面
/// </summary>
public class Menu_Shop : MonoBehaviour
{
}
