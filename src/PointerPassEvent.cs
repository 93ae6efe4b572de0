/*
 * Forwards a click on this object to an object beneath it, first as a submit event and then as a
 * click, so both handler kinds get a chance to respond.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class PointerPassEvent : MonoBehaviour,IPointerClickHandler {
    public void OnPointerClick(PointerEventData eventData) {

        PassEvent(eventData,ExecuteEvents.submitHandler);
        PassEvent(eventData,ExecuteEvents.pointerClickHandler);//调用事件传递方法
    }


    //事件传递
    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function) where T : IEventSystemHandler {

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);

        GameObject current = data.pointerCurrentRaycast.gameObject;
        for (int i = 0; i < results.Count; i++) {

            if (results[i].gameObject.tag=="Threat") {
                ExecuteEvents.Execute(results[i].gameObject, data, function);//调用执行
                return;
            }
            else if (results[i].gameObject.tag == "Treasure") {
                ExecuteEvents.Execute(results[i].gameObject, data, function);//调用执行
                return;
            }
            Debug.Log(results[i].gameObject.name);
        }
        // Skipping the object from pointerCurrentRaycast keeps the event from returning to the
        // object that already got the click.
        for (int i = 0; i < results.Count; i++) {
            if (current != results[i].gameObject) {
                ExecuteEvents.Execute(results[i].gameObject, data, function);//调用执行
                return;
            }
        }
    }
}
