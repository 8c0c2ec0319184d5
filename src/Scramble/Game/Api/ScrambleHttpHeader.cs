/*
 * Builds request headers from the base set and, once SaveSession has stored a session string, adds
 * it as the Cookie header on every later Get call; before that, no Cookie is sent.
 */
using UnityEngine;
using UnityEngine.Networking;

using Scramble.Lib;
using Scramble.Lib.Api;

using Norberex.BaseSystem.Http;

using System.Collections.Generic;


namespace Scramble.Game.Api{
	public class ScrambleHttpHeader : AbstractHttpHeader{
		
		private string m_session;
		
		public override Dictionary<string, string> Get(){
			Dictionary<string, string> dict = base.Get();
			if( m_session != null ){
				dict["Cookie"] = m_session;
			}
			return dict;
		}
		
		public override void SetupDefaultHeader(){
			//nop
		}
		
		public void SaveSession(string session){
			m_session = session; 
		}
	}
}
