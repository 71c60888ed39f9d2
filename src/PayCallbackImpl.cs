/*
 * Answers PayCallback events by showing one localized toast for success and another for failure,
 * whatever info text arrives.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class PayCallbackImpl : MonoBehaviour, PayCallback {

    public void OnPaySuccess(string successInfo)
    {
        UIToast.Create(Helper.GetLocalizationValue("pay_scene_1"));
    }




    public void OnPayFail(string failInfo)
    {
        UIToast.Create(Helper.GetLocalizationValue("pay_scene_2"));
    }

    private static void log(string msg)
    {
        print("ljSdk demo " + msg);
    }
}
