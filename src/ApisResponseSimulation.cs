/*
 * Turns JSON text into an API response and runs its Execute, so client state changes as if a
 * server had replied. There are three entry points: a raw string, a TextAsset from Resources, or a
 * text file in a folder under the project's data path. The two file-based ones only load the text
 * and pass it to GetResponse, so they share its parsing and error handling. Any exception is
 * swallowed, and the caller gets null or whatever payload was parsed.
 */
using Norberex.BaseSystem.Http;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Photon;
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// 【デバッグ用】
/// 
/// サーバーAPIが未完成の中で、クライアントサイドで先行して開発を行う際に、
/// 擬似的にAPIにリクエストを送って徐々に進化するサーバーレスポンスをシミュレートします。
/// 
/// 本クラスでは仮のサーバーレスポンス用のJsonファイルはResoucesフォルダにて持っておき、
/// 必要時に前述の擬似的なAPIリクエストに対するレスポンス処理を発火させます。
/// 
/// Resouucesは、ビルド時に1つにまとめられてビルドごとに連動して成長してしまうため、
/// 別途、ResourceOutter のフォルダからも参照可能に対応しました。
/// </summary>
public class ApisResponseSimulation : MonoBehaviour
{
    /// <summary>
    /// レスポンスのjsonをもとに、レスポンスの実行を行う。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="jsonStr"></param>
    /// <returns></returns>
    public static T GetResponse<T>(string jsonStr) where T : AbstractApiResponse
    {
        CommonResponse<T> result = null;
        try
        {
            // The JSON must be wrapped in a CommonResponse envelope, and the payload is read from
            // its Data field. A bare payload object would leave Data null.
            result = JsonUtility.FromJson<CommonResponse<T>>(jsonStr);

            // Execute runs only when a payload is present. An envelope with no Data skips it and
            // returns null.
            if (result.Data != null)
            {
                result.Data.Execute();
            }
            else
            {
                // リクエスト受け付けなかった系
            }
        }
        catch (Exception)
        {
            // サーバーでエラー時などはJsonのパースに失敗するし、ApiResponseClassに設計していない中身や属性だと出力でエラー！
        }

        // result stays null only when FromJson threw. If Execute throws, result is already set, so
        // the partly applied Data is still returned.
        if (result == null)
        {
            return null;
        }

        return result.Data;
    }

    /// <summary>
    /// Resourcesフォルダ内のjsonファイルをもとに、レスポンスの実行を行う。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="jsonFileResourcePath"></param>
    /// <returns></returns>
    public static T GetResponseFromResources<T>(string jsonFileResourcePath) where T : AbstractApiResponse
    {
        // The path is relative to a Resources folder and has no file extension. Resources.Load
        // returns null when nothing matches, and that gives the null return below.
        TextAsset textAsset = Resources.Load<TextAsset>(jsonFileResourcePath);
        if (textAsset != null)
        {
            string jsonStr = textAsset.text;
            return GetResponse<T>(jsonStr);
        }

        return null;
    }

    /// <summary>
    /// ResourceOutter内のApiResponseSimulationフォルダのjsonファイルをもとに、レスポンスの実行を行う。
    /// ファイル名の指定がない場合は"レスポンスクラス名".txtを参照する。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="jsonFileName"></param>
    /// <returns></returns>
    public static T GetResponseFromResourcesOutter<T>(string jsonFileName = null) where T : AbstractApiResponse
    {
        string directoryPath = Application.dataPath + "/ResouseceOutter/ApiResponseSimulation/";
        // With no name given, the type name is used; for example, T = BannerGetCurrentResponse
        // reads "BannerGetCurrentResponse.txt" from the folder above.
        string fileName = string.IsNullOrEmpty(jsonFileName) ? typeof(T).Name + ".txt" : jsonFileName;
        string filePath = directoryPath + fileName;
        string jsonStr = FileUtility.ReadText(filePath, Encoding.UTF8);
        return GetResponse<T>(jsonStr);
    }

    public static void SimulateResponseExcute<T>(string jsonFileName = null) where T : AbstractApiResponse
    {
    }
}
