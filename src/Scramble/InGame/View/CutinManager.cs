/*
 * Queues cut-in movie requests by priority and plays them one at a time on three screen areas:
 * top, center and bottom. Request methods build a CutinRequest for each game event and push it
 * through RequestCutin, and some of them clear pending requests first. UpdateCutinManager ages the
 * head request's delay and plays the request once its area is free. InitializeCutinManager must
 * supply the display and wave index views before any update or stop call.
 */
using Scramble.InGame.Controller;
using System.Collections.Generic;

using UnityEngine;

using Scramble.Lib.CRIWrapper;
using Scramble.Game;
using Scramble.Lib.File;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Model;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.View
{
    [Il2CppSetOption(Option.NullChecks, false)]
	public class CutinManager
	{
        private CutinDisplayView m_cutinDisp = null;

        private WaveIndexView m_waveIndex = null;

	    /// <summary>
	    /// Kept sorted with the highest priority first; only index 0 is ever checked or played.
	    /// </summary>
	    private List<CutinRequest> m_cutinQueue = new List<CutinRequest>();

	    public void RequestCutin(CutinRequest cutin)
	    {
		    m_cutinQueue.Add(cutin);

		    // Subtracting a from b sorts in descending order. List.Sort is unstable, so requests
		    // with equal priority may not keep their arrival order.
		    m_cutinQueue.Sort((a, b) => ((b.priority) - (a.priority)));
	    }

	    public void ClearCutinRequests()
	    {
		    m_cutinQueue.Clear();
	    }

	    public void InitializeCutinManager(CutinDisplayView cutinDisp, WaveIndexView waveIndex)
		{
			m_cutinDisp = cutinDisp;
            m_waveIndex = waveIndex;
        }

		public void StopAll()
		{
			m_cutinDisp.StopAll();
		}

        /// <summary>
        /// Hides the wave index whenever the center area is idle, then handles only the head
        /// request. Its delay runs down by frame time, and it waits while its own area is playing,
        /// which blocks every request behind it.
        /// </summary>
        public void UpdateCutinManager()
        {
            if (m_cutinDisp.IsPlayingCenter() == false)
                m_waveIndex.gameObject.SetActive(false);

            if (m_cutinQueue.Count > 0)
            {
                CutinRequest request = m_cutinQueue[0];

                // CutinRequest is a reference type, so this decrement carries over between calls.
                request.delayTime -= Time.deltaTime;
                if (request.delayTime > 0)
                    return;

                if (request.cutinAreaType == CutinRequest.CutinAreaType.TOP)
                {
                    if (m_cutinDisp.IsPlayingTop())
                        return;
                }
                else if (request.cutinAreaType == CutinRequest.CutinAreaType.CENTER)
                {
                    if (m_cutinDisp.IsPlayingCenter())
                        return;
                }
                else if (request.cutinAreaType == CutinRequest.CutinAreaType.BOTTOM)
                {
                    if (m_cutinDisp.IsPlayingBottom())
                        return;
                }

                // The request is removed before the low-spec check, so in low-spec mode a request
                // with priority 100 or less is dropped, not deferred.
                m_cutinQueue.RemoveAt(0);
                bool isPlay = true;
                if (Utility.IsLowSpecMode())
                {
                    isPlay = false;
                    if (request.priority > 100)
                        isPlay = true;
                }

                if (isPlay)
                {
                    PlayCutin(request);
                }
            }
        }

		public void ForceResetWithoutFortBrokenCutin ()
		{
			m_cutinDisp.ClearWithoutFortCutin ();
		}
        
        /// <summary>
        /// Plays the sound if one is set and records the cut-in type on the display; every area
        /// plays centerPath.
        /// </summary>
        private void PlayCutin(CutinRequest req)
        {
            if (req.playSEID != SoundNameList.SE.INVALIDATE_SE_ID)
            {
                Utility.PlaySE(req.playSEID);
            }

	        CutinDisplayView disp = m_cutinDisp;
	        disp.m_currentCutinType = req.m_cutinType;
	        switch (req.cutinAreaType)
	        {
		        case CutinRequest.CutinAreaType.CENTER:
			        PlayCutinWithAttacher(req.centerPath, disp.cutinScreen);
                    // Only center cut-ins with a nonzero waveRight show the wave index text, and
                    // the next idle check hides it again.
                    if (req.waveRight != 0)
                    {
                        m_waveIndex.rightText.text = req.waveRightText;
                        m_waveIndex.leftText.text = req.waveLeftText;
                        m_waveIndex.gameObject.SetActive(true);
                    }
			        break;
		        case CutinRequest.CutinAreaType.TOP:
			        PlayCutinWithAttacher(req.centerPath, disp.cutinTop);
			        break;
		        case CutinRequest.CutinAreaType.BOTTOM:
			        PlayCutinWithAttacher(req.centerPath, disp.cutinBottom);
			        break;
	        }
		}
		
        /// <summary>
        /// A null path plays nothing. Otherwise the screen is shown and stopped before playing, so
        /// a running movie restarts.
        /// </summary>
        private void PlayCutinWithAttacher(string cutinPath, MovieAttacher screen)
		{
			if (cutinPath == null)
				return;
			
			screen.gameObject.SetActive(true);
			screen.StopMovie();
			screen.PlayMovie(ResourceFile.GetFilePath(cutinPath));
		}
		
		public void RequestGameStartCutin()
		{
			CutinRequest startBattleCutin = CutinRequest.CreateCenterCutin(CutinPath.GetStartCutinPath());
			RequestCutin(startBattleCutin);
		}

		public void RequestTimeUpCutin()
		{
			// Clears pending requests so time-up does not wait behind them.
			ClearCutinRequests();
			
			CutinRequest timeUpCutin = CutinRequest.CreateCenterCutin(CutinPath.GetTimeUpCutinPath());
			timeUpCutin.playSEID = SoundNameList.SE.TIME_OVER;
			RequestCutin(timeUpCutin);
		}

		public void RequestPlayerResultCutinTop(InGameController igc, Player myPlayer)
		{
			string path = string.Empty;
			if (igc.rule.IsPlayerWin(myPlayer))
			{
				path = CutinPath.GetResultWinCutinPath();
			}
			else if (igc.rule.IsPlayerLose(myPlayer))
			{
				path = CutinPath.GetResultLoseCutinPath();
			}
			else
			{
				path = CutinPath.GetResultDrawCutinPath();
			}
			CutinRequest resultCutin = CutinRequest.CreateTopCutin(path);
			RequestCutin(resultCutin);
		}

		public void RequestFortBrokenFriend(int characterId, bool useCharaCutin)
		{
			CutinRequest cutin = CutinRequest.CreateCenterCutin(CutinPath.GetCenterFortBGFriendCutinPath());
			// Marks the request as FORT_BROKEN, which PlayCutin copies to the display's current
			// type.
			cutin.m_cutinType = CutinRequest.CutinType.FORT_BROKEN;
			RequestCutin(cutin);
		}

		public void RequestFortBrokenEnemy(int characterId, bool useCharaCutin)
		{
			CutinRequest cutin = CutinRequest.CreateCenterCutin(CutinPath.GetCenterFortBGEnemyCutinPath());
			cutin.m_cutinType = CutinRequest.CutinType.FORT_BROKEN;
			RequestCutin(cutin);
		}

        public void RequestSuddenDethFrontBrokenPlayer (bool isShowCenter)
        {
			CutinRequest cutin = null;
			if (isShowCenter)
			{
				cutin = CutinRequest.CreateCenterCutin(CutinPath.GetSuddenDethPrdFrontPlayerPath());
			}
			else
			{
				cutin = CutinRequest.CreateBottomCutin(CutinPath.GetSuddenDethPrdFrontPlayerPath());
			}
			RequestCutin(cutin);
        }

        public void RequestSuddenDethFrontBrokenEnemy (bool isShowCenter)
        {
			CutinRequest cutin = null;
			if (isShowCenter)
			{
	            cutin = CutinRequest.CreateCenterCutin(CutinPath.GetSuddenDethPrdFrontEnemyPath());
			}
			else
			{
				cutin = CutinRequest.CreateBottomCutin(CutinPath.GetSuddenDethPrdFrontEnemyPath());
			}
			RequestCutin(cutin);
        }

		public void RequestCampBrokenFriend(bool isShowCenter)
		{
			CutinRequest cutin = null;
			if (isShowCenter)
			{
				cutin = CutinRequest.CreateCenterCutin(CutinPath.GetEnemyCampBrokenCutinPath());
			}
			else
			{
				cutin = CutinRequest.CreateBottomCutin(CutinPath.GetEnemyCampBrokenCutinPath());
				// The bottom variant waits one second before it may play.
				cutin.delayTime = 1.0f;
			}

			cutin.playSEID = SoundNameList.SE.CAMP_BROKEN_2D;
			// Clearing comes after the request is built, so only earlier pending requests are
			// discarded.
			ClearCutinRequests();
			RequestCutin(cutin);
		}

		public void RequestRakujyou(bool isShowCenter)
		{
			CutinRequest cutin = null;
			if (isShowCenter)
			{
				cutin = CutinRequest.CreateCenterCutin(CutinPath.GetPlayerCampBrokenCutinPath());
			}
			else
			{
				cutin = CutinRequest.CreateBottomCutin(CutinPath.GetPlayerCampBrokenCutinPath());
				cutin.delayTime = 1.0f;
			}

			cutin.playSEID = SoundNameList.SE.CAMP_BREAK;
			ClearCutinRequests();
			RequestCutin(cutin);
		}
		
		public void RequestBossDestroy()
		{
			CutinRequest cutin = CutinRequest.CreateCenterCutin(CutinPath.GetBossDestroyCutinPath());
			ClearCutinRequests();
			RequestCutin(cutin);
		}
		
		public void RequestSuddenDeathCutin()
		{
			// Online battles use the versus cut-in, all others the single-player one.
			if (Utility.IsOnlineBattleMode())
			{
				CutinRequest existCutin = CutinRequest.CreateCenterCutin(CutinPath.GetSuddenDeathVSCutinPath());
				RequestCutin(existCutin);
			}
			else
			{
				CutinRequest existCutin = CutinRequest.CreateCenterCutin(CutinPath.GetSuddenDeathSingleCutinPath());
				RequestCutin(existCutin);
			}
		}
		
		public void RequestManaBonusCutin()
		{
			ClearCutinRequests();
			CutinRequest supplyCutin = CutinRequest.CreateCenterCutin(CutinPath.GetManaBonusCutinPath());
			RequestCutin(supplyCutin);
		}

	    public void RequestWaveStart(int nowIndex, int maxIndex)
	    {
            // Wave cut-ins carry the current and maximum wave index for the wave text.
            CutinRequest waveStart = CutinRequest.CreateWaveCutin(CutinPath.GetWaveStartCutinPath(), nowIndex, maxIndex);
		    waveStart.playSEID = SoundNameList.SE.WAVE_START;
		    RequestCutin(waveStart);
	    }

        public void RequestBossWaveStart(int nowIndex, int maxIndex)
        {
            CutinRequest waveStart = CutinRequest.CreateWaveCutin(CutinPath.GetBossWaveStartCutinPath(), nowIndex, maxIndex);
            waveStart.playSEID = SoundNameList.SE.WAVE_START;
            RequestCutin(waveStart);
        }

        public void RequestFinalWaveStart()
        {
            CutinRequest finalWaveStart = CutinRequest.CreateCenterCutin(CutinPath.GetFinalWaveStartCutinPath());
            finalWaveStart.playSEID = SoundNameList.SE.WAVE_START;
            RequestCutin(finalWaveStart);
        }
    }
}
