/*
 * Copies Unity error and exception log messages into a stored crash log and sends that log to the
 * server. Init registers the log callback. Each error or exception puts its message and stack
 * trace at the front of the stored text through ResUpdate, then tries to send the whole stored log
 * with the crashlog command. The stored log is deleted only when the reply has sync_error 0;
 * otherwise it stays and goes out again with the next error.
 */
using UnityEngine;
using System;
using Sfs2X.Entities.Data;

/**
 * 崩溃日志
 */
public class CrashlLog
{
    public static bool s_bInit = false;

    public const string strLogFileName = "crashLog";

    public static void Init()
    {
        if (!s_bInit)
        {
            Debug.Log("RegisterLogCallback_");
            Application.RegisterLogCallback(CurrentDomain_UnhandledException);
        }
    }

    /**
     * 处理异常
     * @param condition 日志内容
     * @param stackTrace 堆栈
     */
    public static void CurrentDomain_UnhandledException(string condition, string stackTrace, LogType type)
    {
        // Warnings, asserts and plain logs are ignored; only Error and Exception are saved and
        // sent.
        if (type == LogType.Error || type == LogType.Exception)
        {
            Debug.Log("ErrorLog");
            SaveLog(condition, stackTrace);
            // Sending runs on every captured error, so a burst of errors produces one request per
            // error.
            sendCrashLog();
        }
    }

   
    /// <summary>
    /// 保存日志
    /// </summary>
    public static void SaveLog(string condition, string stackTrace)
    {
        string strLog = ResUpdate.Load(strLogFileName);
        string errStr = condition + "\n" + stackTrace;

        // A null load means no stored log yet, so the new entry is saved on its own.
        if (strLog != null)
        {
            // Newest entries go first. Once the stored text reaches 25000 characters, new errors
            // are dropped and the file is left unchanged.
            if (strLog.Length < 25000)
            {
                errStr += "\n" + strLog;
            }
            else
            {
                return;
            }
        }

        ResUpdate.Save(strLogFileName, errStr);
    }
    /// <summary>
    /// 发送日志
    /// </summary>
    public static void sendCrashLog()
    {
        string strLog = ResUpdate.Load(strLogFileName);
        Debug.Log("strLog:" + strLog);
        // Nothing is sent when the stored log is null or empty.
        if (strLog != null && !string.Empty.Equals(strLog))
        {
            // A log over 32768 characters is cut to its first 32767; one of exactly 32768 is sent
            // whole.
            if (strLog.Length > 32768)
            {
                strLog = strLog.Substring(0, 32767);                  
		    }

            ISFSObject obj = new SFSObject();
            obj.PutUtfString("error_log", strLog);
            NetworkManager.Instance.SendRequest(obj, Comands.crashlog, false, CallCrashLog);
        }

    }
    /// <summary>
    /// 回调 发送日志
    /// </summary>
    private static void CallCrashLog(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)//没有错
        {
            ResUpdate.Delete(strLogFileName);
        }
    }
}
