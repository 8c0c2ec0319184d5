/*
 * Scene root that forwards to the EntryPoint scene. OnSetArg captures the optional next scene,
 * download flag and nested scene arguments. OnInit shows the connecting indicator and starts
 * GameFlow, which hands those three values back to SceneChanger under the same keys they were read
 * from.
 */
using Norberex.BaseSystem.Scene;
using System.Collections;
using System.Collections.Generic;

public class SceneRoot_EntryPointSub : AbstractSceneRoot
{
    /// <summary>
    /// Push/Popで使う遷移要求したシーン名
    /// </summary>
    private string m_bootScene;

    /// <summary>
    /// 一時APのダウンロード要求がされているか
    /// </summary>
    private bool m_download;

    /// <summary>
    /// Push/Popで使うシーンに渡す引数
    /// </summary>
    private Dictionary<string, object> m_sceneArg;

    protected override void OnInit()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        this.StartCoroutine(this.GameFlow());
    }

    protected override IEnumerator OnTerm()
    {
        yield return null;
    }

    protected override void OnSetArg(Dictionary<string, object> arg)
    {
        // Only the boot scene is reset here; m_download and m_sceneArg keep their earlier values
        // when arg is null or the keys are absent.
        this.m_bootScene = string.Empty;
        if (arg == null)
        {
            return;
        }

        if (arg.ContainsKey("nextScene"))
        {
            this.m_bootScene = (string)arg["nextScene"];
        }

        if (arg.ContainsKey("download"))
        {
            this.m_download = (bool)arg["download"];
        }

        if(arg.ContainsKey("sceneArg"))
        {
            this.m_sceneArg = (Dictionary<string, object>)arg["sceneArg"];
        }
    }

    private IEnumerator GameFlow()
    {
        // The change request is repeated once per frame for as long as this coroutine keeps
        // running.
        while (true)
        {
            SceneChanger.Instance.Change("EntryPoint", new Dictionary<string, object>(3)
                                                {
                                                    { "nextScene", this.m_bootScene },
                                                    { "download", this.m_download },
                                                    { "sceneArg", this.m_sceneArg }
                                                });

            yield return null;
        }
    }
}
