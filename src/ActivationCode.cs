/*
 * Sends the typed activation code, together with this device's unique identifier, to an activation
 * endpoint. If the JSON reply has no "message" key, the device is recorded as activated in
 * PlayerPrefs and the Load scene opens. Otherwise the reply's message is shown in tipText.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using LitJson;
using UnityEngine.SceneManagement;

public class ActivationCode : MonoBehaviour {

    public InputField field;
    public Button button;
    public Text tipText;
    // Use this for initialization
    void Start() {
        UITool.AddBtnLisener(button, OnBtnClick);

    }

    /// <summary>
    /// Coroutine that posts both values as form fields and waits for the response. A transport
    /// error is written to tipText instead of being parsed.
    /// </summary>
    IEnumerator ActiveGame(string simDeviceKey, string activeCode)
    {
        WWWForm form = new WWWForm();
        form.AddField("simDeviceKey", simDeviceKey);
        form.AddField("activeCode", activeCode);

        WWW www = new WWW("http://activation.example:82/app/index.php/ajaxgateway/index/user_c/activeGame", form);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            tipText.text = www.error;
            yield return null;
        }
        else
        {
            Debug.Log(www.text);
            

            try
            {
                JsonData dic = JsonMapper.ToObject(www.text);
                // Success is signalled only by the absence of "message", so any reply that parses
                // as JSON without that key activates the device.
                if (!dic.ContainsKey("message"))
                {
                    //通过
                    PlayerPrefs.SetInt(SystemInfo.deviceUniqueIdentifier, 1);
                    SceneManager.LoadScene("Load");
                }
                else {
                    tipText.text = dic["message"].ToString();
                }
            }
            catch (Exception e) { }
           
        }
    }


    private void OnBtnClick(GameObject go)
    {
        // An empty field starts no request and shows nothing.
        if (string.IsNullOrEmpty(field.text))
        {

        }
        else
        {
            string simDeviceKey = SystemInfo.deviceUniqueIdentifier;

            StartCoroutine(ActiveGame(simDeviceKey, field.text));
        }
    }
}
