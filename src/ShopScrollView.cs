/*
 * Scroll view for the shop list that adds nothing to DynamicScrollView.
 */
using CommonLib.UI.UGUILibrary;

public class ShopScrollView : DynamicScrollView
{
}
