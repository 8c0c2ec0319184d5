/*
 * Shows each message window named in Arg1 by activating it, the counterpart of
 * AdvCommandFindHideMessageWindow.
 */
using UnityEngine;

namespace Utage
{
	/// <summary>
	/// 名前を指定したメッセージウィンドウを表示
	/// </summary>
	public class AdvCommandFindShowMessageWindow : AdvCommand
	{
		string[] m_windowNames;

		public AdvCommandFindShowMessageWindow(StringGridRow row) 
			: base(row)
		{
			m_windowNames	= ParseCellArray<string> ( AdvColumnName.Arg1 );
		}

		public override void DoCommand(AdvEngine engine)
		{
			foreach( string windowName in m_windowNames )
			{
				// Names are checked against AllWindows first. An unknown name is logged, and the
				// remaining names are still processed.
				bool exist = engine.MessageWindowManager.AllWindows.ContainsKey( windowName );
				if( exist )
				{
					AdvMessageWindow window = engine.MessageWindowManager.FindWindow( windowName );
					window.ChangeActive( true );
				}
				else
				{
					Debug.LogError( "Not Find :" + windowName );
				}
			}
		}
	}
}
