/*
 * Holds the five identifiers that XMCallbackMessage copies from a login-success message, with a
 * ToString that joins them into one line.
 */
using UnityEngine;

public class XMUser : MonoBehaviour
{

    //用户唯一ID
    public string UserId;

    //登录令牌
    public string Token;


    //渠道代码
    public string ChannelId;

    //渠道用户ID
    public string ChannelUserId;

    //即游戏ID
    public string ProductCode;

    public string ToString()
    {
        return "XMUser={UserId=" + this.UserId + ",Token=" + this.Token + ",ChannelId=" + this.ChannelId + ",ChannelUserId=" + this.ChannelUserId + ",ProductCode="  + this.ProductCode + "}";
    }
}
