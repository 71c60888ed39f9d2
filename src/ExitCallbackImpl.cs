/*
 * Routes exit callbacks: OnGameExit calls Helper.SdkExit, and OnNo3rd calls Helper.Exit instead.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class ExitCallbackImpl : MonoBehaviour, ExitCallback
{

    public void OnGameExit()
    {
        Helper.SdkExit();
    }

    public void OnNo3rd()
    {
        Helper.Exit();
    }

    private static void log(string msg)
    {
    }
}
