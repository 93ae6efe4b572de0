/*
 * Click handler on a building box. It does nothing while a gesture is being drawn. Otherwise it
 * plays the building's click sound when that clip exists and the shared click lock is free, then
 * highlights the building's type and passes the type to the main UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class BuildEvent : MonoBehaviour, IPointerClickHandler {
    public BuildBox buildBox;
    public void OnPointerClick(PointerEventData eventData) {
        if (GestureBehaviour.isDraw) {
            return;
        }
        int id = buildBox.GetBulldId();
        string musicName = string.Format("build_{0}_1", id);
        // Taking the buildClick lock for 500 is shared with FactoryManager.Ray, so a click here
        // and a press there don't both start the sound.
        if (AudioManager.Instance.GetAudioClip(musicName) && GLock.GetIsLockGT(LockName.buildClick) <= 0) {
        	GLock.AddGTLock(LockName.buildClick, 500);
            AudioManager.Instance.PlaySE(musicName);
        }
        FactoryManager.Instance.SwithHightlight(buildBox.GetBuildType());
        UICanvas.Instance.GetUIComponent<UIMain>().OnBuildTouch(buildBox.GetBuildType());
    }
}
