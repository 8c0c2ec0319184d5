/*
 * Extends the UI Button with a press effect: pressing lights the flash images and brings the scale
 * objects forward, and Update fades the flash in or out and plays a short scale table.
 * OnPointerDown starts the down table and sets animFlg, OnPointerUp restores draw order and swaps
 * to the up table, and OnPointerClick swaps to the click table. Update reads animFlg to drive
 * alphaTime, steps workTable through workTableIndex and animTime, and ends the effect once
 * alphaTime falls back to 0. All scale objects share one defaultScale and one defaultSiblingIndex,
 * both taken in Init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonFlashEffectMove : Button
{
//　ボタンが点灯するアニメをかけるヤツ

    private class AnimPathData
    {
        /// <summary>
        /// Length of this step in seconds, counted from the step's own start rather than from the
        /// start of the table.
        /// </summary>
        public float time;
        /// <summary>
        /// Multiplier on defaultScale that the step eases toward; m_scaleChange is added to it.
        /// </summary>
        public float scale;
    }

    private enum Status
    {
        NONE,
        DOWN,
        UP,
        CLICK
    }
    
    public Image[] flashImages;     //点灯アニメをかける画像
    public RectTransform[] scaleObjects;    //サイズを変更するヤツ
    public Image IconImage;　 //アイコンが点滅するヤツ
    /// <summary>
    /// When set, releases alternate: the first keeps the flash lit and the next lets it fade,
    /// tracked by countNum.
    /// </summary>
    public bool alphaAnimeStop;

    int countNum = 0;
    
    // Flashを有効にするオブジェクトの深さを強制的に上げる
    public bool enablePriority = true;
    /// <summary>
    /// -1 means not captured yet; Init takes it once, and OnPointerUp puts every scale object back
    /// at this one index.
    /// </summary>
    private int defaultSiblingIndex = -1;
    public bool customFlag = false;
    
    /// <summary>
    /// Not readonly: setDownAnimTableSize rewrites its single entry's scale, and customFlag selects
    /// this table instead of downAnimTable.
    /// </summary>
    private AnimPathData[] downAnimTableCustom = new AnimPathData[] {
        new AnimPathData() { time = 0.06f, scale = 1.2f },
    };

    private readonly AnimPathData[] downAnimTable = new AnimPathData[] {
        new AnimPathData() { time = 0.06f, scale = 1.2f },
    };

    private readonly AnimPathData[] upAnimTable = new AnimPathData[] {
        new AnimPathData() { time = 0.06f, scale = 0.95f },
        new AnimPathData() { time = 0.32f, scale = 1.0f },
    };
    
    /// <summary>
    /// Targets 0.95, then 1.1, then 1.0; each step lasts its own time of 0.06 s, 0.20 s and 0.32 s.
    /// </summary>
    private readonly AnimPathData[] clickAnimTable = new AnimPathData[] {
        new AnimPathData() { time = 0.06f, scale = 0.95f },
        new AnimPathData() { time = 0.20f, scale = 1.1f },
        new AnimPathData() { time = 0.32f, scale = 1.0f },
    };
    
    /// <summary>
    /// Seconds for the flash to go fully in or fully out; alpha is alphaTime divided by this.
    /// </summary>
    private readonly float alphaTimeMax = 0.1f;
    
    private Vector3 defaultScale;
    private AnimPathData[] workTable;
    private int workTableIndex = 0;
    
    [SerializeField]
    private bool isAnim = false;
    [SerializeField]
    private bool animFlg = false;
    [SerializeField]
    private float secTime;
    [SerializeField]
    private float animTime;
    [SerializeField]
    private float alphaTime;
    [SerializeField]
    private float m_scaleChange;
    
    [SerializeField]
    private bool isPlayAnim = true;
    
    private void Init()
    {
        if ( scaleObjects == null ){
            return;
        }
        
        for ( int i = 0; i < scaleObjects.Length; i ++ )
        {
            if ( scaleObjects[i] == null ){
                continue;
            }
            
            // A zero vector means not yet captured, so the first non-null object's scale is kept
            // and later objects are ignored, also on later OnEnable calls.
            if ( defaultScale.magnitude <= 0 ){
                defaultScale = scaleObjects[i].localScale;
            }            
            
            if ( defaultSiblingIndex < 0 ){
                defaultSiblingIndex = scaleObjects[i].GetSiblingIndex();
            }
        }
    }
    
    protected override void Start()
    {
        base.Start();
        
        Init();
        
        if ( isPlayAnim )
        {
            for ( int i = 0; i < flashImages.Length; i ++ )
            {
                if ( flashImages[i] == null ){
                    continue;
                }
            
                flashImages[i].gameObject.SetActive( false );
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Init();

    }

	void Update()
	{
        if ( ! isPlayAnim ){
            animFlg = false;
            return;
        }
        
        // A button that becomes non-interactable fades its flash out even in the middle of a
        // press.
        if ( !IsInteractable() ){
            animFlg = false;
        }
        if( animFlg)
        {
            isAnim = true;
            
            // Ramps alpha linearly: at 60 frames per second about 6 frames take it from 0 to 1,
            // and the same number take it back down once animFlg is false.
            alphaTime += Time.deltaTime;
            if ( alphaTime > alphaTimeMax ){
                alphaTime = alphaTimeMax;
            }
        }
        else
        {
            alphaTime -= Time.deltaTime;
            if ( alphaTime < 0 ){
                alphaTime = 0;
            }
        }
        
        // isAnim stays true after a release until the block below finds alphaTime back at 0, so the
        // release and click steps play and the flash fades before it hides.
        if ( isAnim ==true)
        {
            float alpha = alphaTime / alphaTimeMax;
            for ( int i = 0; i < flashImages.Length; i ++ )
            {
                if ( flashImages[i] != null )
                {
                    Color col = flashImages[i].color;
                    col.a = alpha;
                    flashImages[i].color = col;
                }
            }

            if ( IconImage != null && alpha >= 1.0f )
            {
                secTime += Time.deltaTime;
                
                if ( secTime > 2.0f ){
                    secTime -= 2.0f;
                }
                // secTime wraps at 2 s and deg is 180 times secTime, so the brightness below goes
                // from 1.0 at 0 s to 0.75 at 0.5 s and back to 1.0 at 1 s, once per second.
                float deg = (360.0f * (secTime * 0.5f));
                alpha = 0.75f + Mathf.Abs(Mathf.Cos( deg * Mathf.Deg2Rad)) * 0.25f;
                Color col = IconImage.color;
                col.r = alpha;
                col.g = alpha;
                col.b = alpha;
                IconImage.color = col;
            }
            
            if ( workTable != null && workTableIndex < workTable.Length )
            {
                AnimPathData data = workTable[workTableIndex];
                // Fraction of the current step done, clamped to 1; sin(90 degrees times t) eases
                // out, e.g. t = 0.5 gives about 0.71.
                float time = animTime / data.time;
                
                if ( time > 1.0f ){
                    time = 1.0f;
                }
                
                float deg = Mathf.Abs(Mathf.Sin( 90 * time * Mathf.Deg2Rad));
                
                if ( scaleObjects != null ){
                    for ( int i=0; i<scaleObjects.Length; i ++ ){
                        if ( scaleObjects[i] == null ){
                            continue;
                        }

                        // Each step interpolates from defaultScale, not from where the previous
                        // step ended, so a new step starts back at the default size. With scale
                        // 1.2 and m_scaleChange 0, the object reaches 1.2 times default at the end
                        // of the step.
                        scaleObjects[i].localScale = Vector3.Lerp(defaultScale, defaultScale * (data.scale + m_scaleChange), deg);
                    }
                }
                
                // The frame that reaches the step time applies t = 1 before moving on; after the
                // last step the scale stays at that step's value.
                if ( animTime >= data.time ){
                    animTime = 0.0f;
                    workTableIndex += 1;
                }else{
                    animTime += Time.deltaTime;
                }
            }
            
            if ( scaleObjects != null ){
                for ( int i=0; i<scaleObjects.Length; i ++ ){
                    if ( scaleObjects[i] == null ){
                        continue;
                    }
                    
                    // The three tests together accept every x scale, since a value 0.01 or more
                    // from default also lies beyond the 0.005 bands, so the snap back and reset
                    // run on the first frame alphaTime is 0. Only x is compared.
                    if ( alphaTime == 0 ){
                        if ( Mathf.Abs(defaultScale.x - scaleObjects[i].localScale.x) < 0.01f
                            || scaleObjects[i].localScale.x > defaultScale.x + 0.005f
                            || scaleObjects[i].localScale.x < defaultScale.x -0.005f
                           ){
                            scaleObjects[i].localScale = defaultScale;
                            isAnim = false;
                        
                            if ( flashImages != null )
                            {
                                for ( int j=0; j<flashImages.Length; j ++ ){
                                    if ( flashImages[j] != null ){
                                        flashImages[j].gameObject.SetActive( false );
                                    }
                                    if ( IconImage != null ){
                                        IconImage.color = Color.white;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Raises the pointer down event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
    public override void OnPointerDown(PointerEventData eventData)
    {
        // Presses are ignored here while isPlayAnim is off. base.OnPointerDown is skipped too,
        // while a click still reaches OnPointerClick.
        if ( !isPlayAnim ){
            return;
        }
        
        if( scaleObjects != null ){
            //舞台表示物の描画Priorityを変更
            if ( enablePriority )
            {
                for ( int i=0; i<scaleObjects.Length; i ++ ){
                    if ( scaleObjects[i] == null ){
                        continue;
                    }
                    // Moves each object to the end of its parent's children so it draws on top;
                    // OnPointerUp restores defaultSiblingIndex.
                    scaleObjects[i].SetAsLastSibling();
                }
            }
            else
            {            
                for ( int i=0; i<scaleObjects.Length; i ++ )
                {
                    if ( scaleObjects[i] == null ){
                        continue;
                    }
                    Vector3 pos = scaleObjects[i].localPosition;
                    // The +10 here is undone by the -10 in OnPointerUp, so the two handlers must
                    // stay paired.
                    pos.z += 10;
                    scaleObjects[i].localPosition = pos;
                }
            }
        }
        
        base.OnPointerDown(eventData);
        
        animFlg = true;
        
        secTime = 0;
        animTime = 0;
        // Restarts the scale table at its first step, and resetting secTime restarts the icon
        // pulse at full brightness.
        workTableIndex = 0;
                
        if ( customFlag == false){
         workTable = downAnimTable;
        }else{
         workTable = downAnimTableCustom;
        }
        
        for ( int i = 0; i < flashImages.Length; i ++ ){
            if ( flashImages[i] != null ){
                // Flash images are shown here and hidden again by Update when the effect ends;
                // Start hides them first when isPlayAnim is set.
                flashImages[i].gameObject.SetActive( true );
            }
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if ( !isPlayAnim ){
            return;
        }
        
        if( scaleObjects != null ){
            //舞台表示物の描画Priorityを変更
            if ( enablePriority )
            {
                for ( int i=0; i<scaleObjects.Length; i ++ )
                {
                    if ( scaleObjects[i] == null ){
                        continue;
                    }
                    scaleObjects[i].SetSiblingIndex( defaultSiblingIndex );
                }
            }
            else
            {           
                for ( int i=0; i<scaleObjects.Length; i ++ )
                {
                    if ( scaleObjects[i] == null ){
                        continue;
                    }
                    Vector3 pos = scaleObjects[i].localPosition;
                    pos.z -= 10;
                    scaleObjects[i].localPosition = pos;
                }
            }
        }
        
        if ( customFlag == false){
            // Swaps only while a down table is playing. In Unity's input module the click event
            // follows the up event, so a completed click then replaces this with clickAnimTable; a
            // release that isn't a click keeps the up table.
            if( workTable == downAnimTable){
                animTime = 0;
                workTableIndex = 0;
                workTable = upAnimTable;
            }
        }else{
            if( workTable == downAnimTableCustom){
                animTime = 0;
                workTableIndex = 0;
                workTable = upAnimTable;
            }
        }
        
        base.OnPointerUp(eventData);
        
        if ( alphaAnimeStop == true ){
            // A count of 0 keeps the flash lit and counts this release; any positive count lets
            // the flash fade and resets the count. setcountNum can change this phase from outside.
            if ( countNum == 0 ){
                countNum += 1;
                animFlg = true;
            } else if ( countNum > 0){
                countNum = 0;
                animFlg = false;
            }
        } else {

            animFlg = false;
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // No isPlayAnim check here, so the click table is set either way, but Update plays it only
        // while isPlayAnim is true.
        workTableIndex = 0;
        animTime = 0;
        workTable = clickAnimTable;
        
        base.OnPointerClick(eventData);
    }
    
    public bool getAnimFlg()
    {
        return animFlg;
    }
    
    public void setAnimFlg(bool _animFlg)
    {
        animFlg = _animFlg;
    }
    
    public void setFlashFlg(bool _flashFlg)
    {
        for ( int i = 0; i < flashImages.Length; i ++ ){
            if ( flashImages[i] != null ){
                flashImages[i].gameObject.SetActive( _flashFlg );
            }
        }
    }
    
    public void setcountNum( int num )
    {
        countNum = num;
    }
    
    public void setDownAnimTableSize( float num )
    {
        // Changes the target scale that is used only when customFlag is true;
        // setDownAnimTableSizeClear puts back 1.2.
        downAnimTableCustom[0].scale = num;
    }
    
    public void setDownAnimTableSizeClear()
    {
        downAnimTableCustom[0].scale = 1.2f;
    }
    
    public bool getFlashFlg()
    {
        for ( int i = 0; i < flashImages.Length; i ++ ){
            if ( flashImages[i] != null ){
                // Reports only the first non-null flash image's state, and false when there is
                // none.
                return flashImages[i].gameObject.activeInHierarchy;
            }
        }
        return false;
    }
    
    // animTime
    public float getAnimTime()
    {
        return animTime;
    }
}
