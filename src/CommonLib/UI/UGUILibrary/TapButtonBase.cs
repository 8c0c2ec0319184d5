/*
 * A Button that reports pointer down and up to optional callbacks and, while held, calls a
 * pressing callback once per frame from Update.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

namespace CommonLib.UI.UGUILibrary{
    public class TapButtonBase : Button{

        public System.Action<PointerEventData> callBack_OnPointerDown;
        public System.Action<PointerEventData> callBack_OnPointerUp;
        public System.Action callBack_OnPointerPressing;

        public bool isPressing{
            get;
            private set;
        }

        void Update(){
            if(isPressing && callBack_OnPointerPressing != null){
                callBack_OnPointerPressing();
            }
        }

        /// <summary>
        /// isPressing becomes true before the base handling and the callback run.
        /// </summary>
        public override void OnPointerDown (PointerEventData eventData){
            isPressing = true;
            base.OnPointerDown(eventData);
            if(callBack_OnPointerDown != null){
                callBack_OnPointerDown(eventData);
            }
        }

        /// <summary>
        /// isPressing is cleared only after the up callback, so that callback still sees the button
        /// as pressed.
        /// </summary>
        public override void OnPointerUp (PointerEventData eventData){
            base.OnPointerUp(eventData);
            if(callBack_OnPointerUp != null){
                callBack_OnPointerUp(eventData);
            }
            isPressing = false;
        }
    }
}
