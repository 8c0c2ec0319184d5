/*
 * Lets the player choose which source material is spent first when exchanging materials for a
 * target material. Setup stores the target and the amount, fills the source slots in order and
 * calls ChangePriority. ChangePriority builds ExchangeData from the slots that hold data, reversed
 * if asked, and refreshes the plates, the toggle group and the decide button from it. Toggle
 * changes come in through OnValueChange, which reruns ChangePriority. The plates are assigned by
 * the OnInstance handlers, so those must have run before Setup.
 */
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Servant.UI
{
    /// <summary>
    /// 素材優先交換ポップアップ.
    /// </summary>
    public class PriorityExchangePopup : PopupRoot
    {
        /// <summary>
        /// One source slot: the toggle and its label come from the scene, while the plate and the
        /// material are filled at run time and are not serialized.
        /// </summary>
        [System.Serializable]
        public class ExchangeMaterialParameter
        {
            [System.NonSerialized]
            public BeforeAfterParameterPlate possessionPlate;
            public Toggle toggle;
            public Text  toggleText;
            [System.NonSerialized] public UserMaterialData data;
        }

        [UnityEngine.SerializeField] private List<ExchangeMaterialParameter> m_fromParameters;
        private BeforeAfterParameterPlate m_toParamater;
        [UnityEngine.SerializeField] private Text m_describeText;
        [UnityEngine.SerializeField] private ToggleGroup m_toggleGroup;
        
        [UnityEngine.SerializeField] private Text m_enoughText;
        [UnityEngine.SerializeField] private Text m_noEnoughText;
        
        [UnityEngine.SerializeField] private Text m_title;
        
        [UnityEngine.SerializeField] private Button m_decideButton;
        [UnityEngine.SerializeField] private Button m_backButton;
        [UnityEngine.SerializeField] private List<InstanceObject> instanceObjects;

        /// <summary>
        /// Required exchange amount from Setup, kept so a toggle change can rebuild ExchangeData
        /// with it.
        /// </summary>
        private int m_exchangeValue;
        private UserMaterialData targetMaterial;
        
        public ExchangeData exchangeData { get; private set; }
        public Button.ButtonClickedEvent onDecide { get { return m_decideButton.onClick; } }
        public Button.ButtonClickedEvent onCancel { get { return m_backButton.onClick; } }
        

        public void OnValueChange(bool toggle)
        {
            // Toggles in a group also fire when switched off; only the one turning on triggers a
            // rebuild.
            if (toggle == false)
                return;

            if (m_toggleGroup.ActiveToggles().Count() == 0)
                return;

            var active   = m_toggleGroup.ActiveToggles().First();
            // Order is reversed only when the active toggle belongs to the second slot; any other
            // slot keeps the natural order.
            var reverse = m_fromParameters.FindIndex(item => item.toggle == active) == 1;

            ChangePriority(reverse);
        }

        // 交換素材１の設定
        public void OnInstanceBeforeAfterParameterOrigin1(UnityEngine.GameObject go)
        {
            m_fromParameters[0].possessionPlate = go.GetComponent<BeforeAfterParameterPlate>();
        }

        // 交換素材２の設定
        public void OnInstanceBeforeAfterParameterOrigin2(UnityEngine.GameObject go)
        {
            m_fromParameters[1].possessionPlate = go.GetComponent<BeforeAfterParameterPlate>();
        }
        
        // 取得素材の設定
        public void OnInstanceBeforeAfterPArameterTarget(UnityEngine.GameObject go)
        {
            m_toParamater = go.GetComponent<BeforeAfterParameterPlate>();
        }
        
        private void ChangePriority(bool reverse)
        {
            // 指定された優先順の配列を作成
            var activeList = m_fromParameters.Where(item => item.data != null).ToArray();
            // それ以外を作成.
            var nonactiveList = m_fromParameters.Where(item => !activeList.Contains(item)).ToArray();

            if(reverse)
                activeList = activeList.Reverse().ToArray();

            var dataList = activeList.Select(item => item.data).ToArray();

            exchangeData = new ExchangeData(m_exchangeValue, dataList, targetMaterial);

            var index = 0;
            
            // リストの最初の要素はUIの最初と同等になる。
            foreach (var item in activeList)
            {
                var possessio = item.possessionPlate;
                var material  = item.data;

                possessio.cachedTransform.parent.gameObject.SetActive(true);
                // The i-th plate shows originInfos[i], negated because it is the amount taken from
                // the player's stock; the two lists must stay aligned by index.
                possessio.Setup(material, -exchangeData.originInfos[index].value);

                item.toggleText.text = material.GetCategolyName();

                index++;
            }

            foreach (var item in nonactiveList)
            {
                m_fromParameters[index].possessionPlate.cachedTransform.parent.gameObject.SetActive(false);
            }
            
            // Priority can be chosen only when every slot has a material; with fewer sources the
            // toggles are hidden.
            m_toggleGroup.gameObject.SetActive(nonactiveList.Length == 0);

            m_toParamater.Setup(targetMaterial, exchangeData.createValue);

            // The enough and not-enough texts are mutually exclusive, and when materials fall
            // short the decide button is both disabled and grayed out.
            m_enoughText.enabled   =  exchangeData.isEnough;
            m_noEnoughText.enabled = !exchangeData.isEnough;
            m_decideButton.interactable = exchangeData.isEnough;
            var decideImage = m_decideButton.GetComponent<ScrambleImage>();
            decideImage.grayscaleMode = !exchangeData.isEnough;
        }

        private void SetDescribe()
        {
            var describeBuilder = new System.Text.StringBuilder();
                
            // The first slot is compared by reference, so a separator goes before every listed
            // material except one in the first slot.
            var firstReference = m_fromParameters.FirstOrDefault();

            foreach (var item in m_fromParameters)
            {
                if (item.possessionPlate.spriteData == null || item.data == null) continue;

                if (firstReference != item)
                {
                    // 道具評と道具の間に挿入する
                    describeBuilder.Append("と");
                }
                
                var parameterColor = ColorUtility.ToHtmlStringRGB(item.possessionPlate.spriteData.textColor);
                describeBuilder.Append(item.data.GetCategolyName());
            }
            
            var targetColor = ColorUtility.ToHtmlStringRGB(m_toParamater.spriteData.textColor);
            // The result reads as the source names joined by "と", then "を使って", a line break, the
            // target's unique name and "を作成します。".
            describeBuilder.Append("を使って\n").Append(targetMaterial.GetUniqueName()).Append("を作成します。");
            
            m_describeText.text = describeBuilder.ToString();
        }

        public void Init()
        {
            foreach (var instanceObject in instanceObjects)
            {
                instanceObject.Instantiate();
            }
        }

        public void Setup(int value, UserMaterialData[] fromMaterials, UserMaterialData toMaterial)
        {
            targetMaterial = toMaterial;
            m_exchangeValue = value;

            m_title.text = string.Format("{0}の作成", toMaterial.GetTopCategoly());
            // ChangePriority below sets the toggle group's visibility again from whether every
            // slot is filled, so its result is the one that stays.
            m_toggleGroup.gameObject.SetActive(toMaterial.type == UserMaterialData.eType.PowerupMaterial);

            // Old data is cleared so that any slot beyond the new material count counts as empty.
            foreach (var item in m_fromParameters)
            {
                item.data = null;
            }
           
            var index = 0;
            // Materials fill the slots in order; a fromMaterials longer than m_fromParameters
            // throws an index error.
            foreach (var item in fromMaterials)
            {
                m_fromParameters[index].data = item;
                index++;
            }

            // First throws if no toggle is on, so one must start switched on; the starting toggle
            // sets the initial priority by the same rule as OnValueChange.
            var firstActive = m_fromParameters.IndexOf(m_fromParameters.First(item  => item.toggle.isOn));
            ChangePriority(firstActive == 1);

            SetDescribe();
            Open(false);
        }


        /// <summary>
        /// Result of one exchange choice: what each source gives, the target, how much is created
        /// and whether the player has enough.
        /// </summary>
        public struct ExchangeData
        {
            public List<OriginInfo> originInfos {get; private set; }
            public UserMaterialData target {get; private set; }
            public int createValue {get; private set; }
            public bool isEnough {get; private set; }

            /// <summary>
            /// The this() call zero-initializes the struct so its auto-properties can be assigned
            /// in the constructor; it starts as enough, with nothing created and no origin entries.
            /// </summary>
            public ExchangeData(int requiredValue, UserMaterialData[] _origins, UserMaterialData _target) : this()
            {

                originInfos = new List<OriginInfo>();
                
                target = _target;
                isEnough = true;
                createValue = 0;

                var exchangeMaterialTables = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ExchangeMaterialTablesMasterData).GetDataAll<ExchangeMaterialTablesMasterData>();
            }

            /// <summary>
            /// Pairs a source material with the amount taken from it.
            /// </summary>
            public struct OriginInfo
            {
                public UserMaterialData origin;
                public int value;
            }
        }
    }
}
