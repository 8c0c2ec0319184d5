/*
 * Holds open and close animation settings as groups of per-axis curves and turns curve samples
 * into position, scale, rotation or alpha values. AnimationCurveTweener keeps one group per
 * AnimType. Its RefreshData picks the first group of each type and calls that group's RefreshData.
 * The group's RefreshData re-rolls each curve's randomized min/max and indexes the curves by axis
 * into cached arrays. Callers then read those caches and call EvaluteValue with a 0..1 progress.
 * The caches stay null until RefreshData has run, so RefreshData must come before any reads.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// A set of curves played together for one showType. The public fields are serialized; the private
/// caches are not, so they are rebuilt by RefreshData after loading or cloning.
/// </summary>
[Serializable]
public class AnimationCurveGroupData
{
    public enum AnimType
    {
        open,
        close
    }
    public AnimType showType = AnimType.open;
    /// <summary>
    /// Source list edited in the Inspector; the cached arrays below are derived from it.
    /// </summary>
    public List<TweenCurveData> tweenCurves = null;
    
    /// <summary>
    /// Each array is indexed 0 = x, 1 = y, 2 = z; a slot is null when the list has no curve for
    /// that axis.
    /// </summary>
    TweenCurveData[] _tweenCurve_Pos_XYZ = null;
    TweenCurveData[] _tweenCurve_Scale_XYZ = null;
    TweenCurveData[] _tweenCurve_Rotate_XYZ = null;
    List<TweenCurveData> _tweenCurve_Fade = null;

    /// <summary>
    /// Deep copy: each curve is copied through TweenCurveData.Clone, which re-rolls its random
    /// range and clears its target. The caches are not copied, so call RefreshData on the copy
    /// before using the accessors.
    /// </summary>
    public AnimationCurveGroupData Clone()
    {
        AnimationCurveGroupData copyData = new AnimationCurveGroupData();
        copyData.showType = this.showType;
        copyData.tweenCurves = null;
        if (tweenCurves != null) 
        {
            copyData.tweenCurves = new List <TweenCurveData>();
            for (int i = 0; i < tweenCurves.Count; i ++)
            {
                copyData.tweenCurves.Add(tweenCurves[i].Clone());
            }
               
        }
        return copyData;
    }

    /// <summary>
    /// Returns null until RefreshData has run.
    /// </summary>
    public TweenCurveData[] TweenCurve_Pos_XYZ
    {
        get
        {
            return _tweenCurve_Pos_XYZ;
        }
    }
    public TweenCurveData[] TweenCurve_Scale_XYZ
    {
        get
        {
            return _tweenCurve_Scale_XYZ;
        }
    }
    public TweenCurveData[] TweenCurve_Rotate_XYZ
    {
        get
        {
            return _tweenCurve_Rotate_XYZ;
        }
    }

    public List<TweenCurveData> TweenCurve_Fade
    {
        get
        {
            return _tweenCurve_Fade;
        }
    }

    /// <summary>
    /// Works on the cached fade list, so it does nothing before RefreshData. Only alpha curves
    /// receive the CanvasGroup.
    /// </summary>
    public void SetFadePanel(CanvasGroup pFadePanel)
    {
        if (TweenCurve_Fade != null && TweenCurve_Fade.Count > 0)
        {
            for (int i = 0; i < TweenCurve_Fade.Count; i++)
            {
                TweenCurve_Fade[i].targetObject = pFadePanel;
            }
        }
    }

    /// <summary>
    /// Re-rolls every curve's random min/max and rebuilds the per-axis caches from tweenCurves. If
    /// tweenCurves is null, the caches are left as they were.
    /// </summary>
    [ContextMenu("Refresh Data")]
    public void RefreshData()
    {
        if (tweenCurves != null)
        {
            for (int i = 0; i < tweenCurves.Count; i++)
            {
                tweenCurves[i].RefreshRandomMinMaxData();
            }

            // The arrays are allocated once and then overwritten in place, so earlier references
            // see the new entries.
            if (_tweenCurve_Pos_XYZ == null || _tweenCurve_Pos_XYZ.Length == 0)
            {
                _tweenCurve_Pos_XYZ = new TweenCurveData[3];
            }
            if (_tweenCurve_Scale_XYZ == null || _tweenCurve_Scale_XYZ.Length == 0)
            {
                _tweenCurve_Scale_XYZ = new TweenCurveData[3];
            }
            if (_tweenCurve_Rotate_XYZ == null || _tweenCurve_Rotate_XYZ.Length == 0)
            {
                _tweenCurve_Rotate_XYZ = new TweenCurveData[3];
            }

            // Find returns the first curve of the type; any further curve with the same type is
            // ignored for that axis.
            _tweenCurve_Pos_XYZ[0] = tweenCurves.Find((TweenCurveData obj) => { return obj.tweenType == TweenCurveData.TweenType.pos_x; });
            _tweenCurve_Pos_XYZ[1] = tweenCurves.Find((TweenCurveData obj) => { return obj.tweenType == TweenCurveData.TweenType.pos_y; });
            _tweenCurve_Pos_XYZ[2] = tweenCurves.Find((TweenCurveData obj) => { return obj.tweenType == TweenCurveData.TweenType.pos_z; });

            _tweenCurve_Scale_XYZ[0] = tweenCurves.Find((TweenCurveData obj) => { return obj.tweenType == TweenCurveData.TweenType.scale_x; });
            _tweenCurve_Scale_XYZ[1] = tweenCurves.Find((TweenCurveData obj) => { return obj.tweenType == TweenCurveData.TweenType.scale_y; });
            _tweenCurve_Scale_XYZ[2] = tweenCurves.Find((TweenCurveData obj) => { return obj.tweenType == TweenCurveData.TweenType.scale_z; });

            _tweenCurve_Rotate_XYZ[0] = tweenCurves.Find((TweenCurveData obj) => { return obj.tweenType == TweenCurveData.TweenType.rotate_x; });
            _tweenCurve_Rotate_XYZ[1] = tweenCurves.Find((TweenCurveData obj) => { return obj.tweenType == TweenCurveData.TweenType.rotate_y; });
            _tweenCurve_Rotate_XYZ[2] = tweenCurves.Find((TweenCurveData obj) => { return obj.tweenType == TweenCurveData.TweenType.rotate_z; });

            // Unlike the axis slots, every alpha curve is kept, so several CanvasGroups can fade
            // together.
            _tweenCurve_Fade = tweenCurves.FindAll((TweenCurveData obj) => { return obj.tweenType == TweenCurveData.TweenType.alpha; });
            if (_tweenCurve_Fade == null)
            {
                _tweenCurve_Fade = new List<TweenCurveData>();
            }
        }
    }

}


/// <summary>
/// One animated channel. The curve output (0..1 in the usual case) is mapped into min..max and then
/// scaled by a type-specific factor in EvaluteValue.
/// </summary>
[Serializable]
public class TweenCurveData
{
    public enum TweenType
    {
        pos_x,
        pos_y,
        pos_z,
        scale_x,
        scale_y,
        scale_z,
        rotate_x,
        rotate_y,
        rotate_z,
        alpha
    }

    public TweenType tweenType = TweenType.pos_x;
    public AnimationCurve curve = null;
    public CanvasGroup targetObject = null;
	
    [HideInNormalInspector]
    public bool isActive = true;
    [HideInNormalInspector]
    public bool noUseRangeFactor = false;
	
    /// <summary>
    /// Authored range. RefreshRandomMinMaxData may overwrite these with randomized values, keeping
    /// the originals in orgMin and orgMax.
    /// </summary>
    public float min = 0;
    public float max = 1.0f;
    [HideInNormalInspector]
    public Vector2 randomMinFactor = Vector2.one;
    [HideInNormalInspector]
    public Vector2 randomMaxFactor = Vector2.one;

    /// <summary>
    /// Starts from the authored min and max when they were recorded, so the clone's random roll
    /// never compounds an earlier roll.
    /// </summary>
    public TweenCurveData Clone()
    {
        TweenCurveData copyData = new TweenCurveData();
        copyData.tweenType = this.tweenType;
        // The same AnimationCurve instance is shared with the source, not duplicated.
        copyData.curve = this.curve;
        // The clone gets no target; SetFadePanel has to assign one.
        copyData.targetObject = null;
        copyData.isActive = this.isActive;
        copyData.min = this._hasOrgMinMax ? this.orgMin : this.min;
        copyData.max = this._hasOrgMinMax ? this.orgMax : this.max;
        copyData.randomMinFactor = this.randomMinFactor;
        copyData.randomMaxFactor = this.randomMaxFactor;
        // Records the copied min/max as the clone's own originals and rolls new values from the
        // copied factors.
        copyData.RefreshRandomMinMaxData();
        copyData.noUseRangeFactor = this.noUseRangeFactor;
        return copyData;
    }

    /// <summary>
    /// orgMin and orgMax take min and max on the first call only, so later calls re-roll from
    /// the authored values.
    /// </summary>
    public void RefreshRandomMinMaxData()
    {
        if (!_hasOrgMinMax)
        {
            orgMin = min;
            orgMax = max;
            _hasOrgMinMax = true;
        }

        // The default factor (1,1) leaves the value as authored; any other range, such as 0 to 1,
        // draws a random factor from it.
        if (randomMinFactor != Vector2.one)
        {
            min = orgMin * UnityEngine.Random.Range(randomMinFactor.x, randomMinFactor.y);
        }
        if (randomMaxFactor != Vector2.one)
        {
            max = orgMax * UnityEngine.Random.Range(randomMaxFactor.x, randomMaxFactor.y);
        }
    }

    /// <summary>
    /// Samples the curve at tweenValue and maps it into min..max. Rotation is then scaled by 360,
    /// pos_x by Screen.width and pos_y by Screen.height, unless noUseRangeFactor is set; other
    /// types use a factor of 1. With no curve, defaultValue is returned unchanged.
    /// </summary>
    public float EvaluteValue(float tweenValue, float defaultValue)
    {
        // Runs on every call and may change max permanently.
        AutoFixParameters();
        if (curve != null)
        {
            float rangeFactor = 1.0f;
            if (noUseRangeFactor == false)
            {
                if (tweenType == TweenType.rotate_x || tweenType == TweenType.rotate_y || tweenType == TweenType.rotate_z)
                {
                    rangeFactor = 360;
                }
                //X有額外代表螢幕寬高計算的factor的原因是
                //因為notch的關係,notch都在直式時模式的兩個長邊上
                //所以動畫開啟時,如果是從螢幕邊循坏,原本寬高為0~1
                //從原本寬高差0~1改成0~screen.width，就可以讓整個物件移出畫面
                if (tweenType == TweenType.pos_x)
                {
                    rangeFactor = Screen.width;
                }
                if (tweenType == TweenType.pos_y)
                {
                    rangeFactor = Screen.height;
                }
            }
            // Example: pos_x with min -1, max 0, a curve value of 0.5 and a screen width of 1080
            // gives (0.5 * 1 + -1) * 1080 = -540. rotate_z with min 0, max 1 and a curve value of
            // 0.25 gives 90.
            return (curve.Evaluate(tweenValue) * (max - min) + min) * rangeFactor;
        }
        else
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// A 0..0 range would flatten every sample to 0, so it is widened to 0..1.
    /// </summary>
    private void AutoFixParameters()
    {
        if (min == 0 && max == 0)
        {
            max = 1;
        }
    }

    /// <summary>
    /// Private and not serialized, so it starts false on each new or loaded instance. The first
    /// RefreshRandomMinMaxData then captures the values as they are at that moment.
    /// </summary>
    bool _hasOrgMinMax = false;
    public float orgMin { get; set; }
    public float orgMax { get; set; }
}

/// <summary>
/// Component that owns the open and close curve groups and hands them to callers by AnimType.
/// </summary>
[Serializable]
public class AnimationCurveTweener : MonoBehaviour
{
    public List<AnimationCurveGroupData> tweenCurveGroups = null;
    /// <summary>
    /// Always holds both keys once CheckInitData has created it; a value stays null until
    /// RefreshData finds a matching group.
    /// </summary>
    Dictionary<AnimationCurveGroupData.AnimType, AnimationCurveGroupData> AnimationcurveGroupDataDict = null;
    

    /// <summary>
    /// 取得動畫的copy
    /// </summary>
    public List<AnimationCurveGroupData> GetTweenCurveGroupsClone()
    {
        // Each copy has freshly rolled random ranges and no fade target. The caller must call
        // RefreshData and SetFadePanel on the copies.
        List<AnimationCurveGroupData> pTweenCurveGroups = new List<AnimationCurveGroupData>();

        for (int i = 0; i < tweenCurveGroups.Count; i++)
        {
            AnimationCurveGroupData copyData = tweenCurveGroups[i].Clone();
            pTweenCurveGroups.Add(copyData);
        }
        return pTweenCurveGroups;
    }


    /// <summary>
    /// Only creates the lookup; the groups are not selected until RefreshData.
    /// </summary>
    void Awake()
    {
        CheckInitData();
    }

    /// <summary>
    /// Returns null before RefreshData or when no group has showType open.
    /// </summary>
    public AnimationCurveGroupData GetOpenCurveData()
    {
        CheckInitData();
        return AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.open];
    }
    public AnimationCurveGroupData GetCloseCurveData()
    {
        CheckInitData();
        return AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.close];
    }

    /// <summary>
    /// Must run before the getters return data. It re-rolls random ranges each time it is called.
    /// </summary>
    [ContextMenu("Refresh Data")]
    public void RefreshData()
    {
        CheckInitData();

        // Find takes the first group of each showType, so duplicates are skipped. A missing type
        // stores null.
        AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.open] = tweenCurveGroups.Find((AnimationCurveGroupData obj) => { return obj.showType == AnimationCurveGroupData.AnimType.open; });
        AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.close] = tweenCurveGroups.Find((AnimationCurveGroupData obj) => { return obj.showType == AnimationCurveGroupData.AnimType.close; });

        if (AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.open] != null)
        {
            AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.open].RefreshData();
        }
        if (AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.close] != null)
        {
            AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.close].RefreshData();
        }
    }

    /// <summary>
    /// Removes both keys. Since CheckInitData rebuilds only a null dictionary, RefreshData (which
    /// re-adds the keys by assignment) has to run before the getters or SetFadePanel. Their indexer
    /// reads would otherwise throw KeyNotFoundException.
    /// </summary>
    [ContextMenu("Clear Data")]
    public void ClearData()
    {
        if (AnimationcurveGroupDataDict != null)
        {
            AnimationcurveGroupDataDict.Clear();
           
        }



    }

    /// <summary>
    /// Passes the panel to both groups. Each group only assigns it to curves already cached by its
    /// own RefreshData.
    /// </summary>
    public void SetFadePanel(CanvasGroup pFadePanel)
    {

        CheckInitData();

        if (AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.open] != null)
        {
            AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.open].SetFadePanel(pFadePanel);
        }
        if (AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.close] != null)
        {
            AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.close].SetFadePanel(pFadePanel);
        }


    }

 
    

    /// <summary>
    /// Pre-seeds both keys with null so the indexer reads elsewhere find a key instead of throwing.
    /// </summary>
    private void CheckInitData()
    {
        if (AnimationcurveGroupDataDict == null)
        {
            AnimationcurveGroupDataDict = new Dictionary<AnimationCurveGroupData.AnimType, AnimationCurveGroupData>();
            AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.open] = null;
            AnimationcurveGroupDataDict[AnimationCurveGroupData.AnimType.close] = null;
        }
    }
}
