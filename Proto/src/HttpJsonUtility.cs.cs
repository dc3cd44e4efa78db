/*
 * Declares the request and reply shapes for submitting player feedback, as nested classes made of
 * plain public fields with no behavior.
 */
using MessagePack;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using UnityEngine;

public class HttpJsonUtility
{
    /// <summary>
    /// 提交玩家反馈请求结构体
    /// </summary>
    public class SubmitPlayerFeedbackRequest
    {
        public Int64 AccountId;
        public string Account;
        public string Platform;
        public string Channel;
        public int Reason;
        public string Describe;
        public string LogAddress;
    }

    /// <summary>
    /// 提交玩家反馈回应结构体
    /// </summary>
    public class SubmitPlayerFeedbackResponse
    {
        public int Error;
        public string Message;
    }

}
