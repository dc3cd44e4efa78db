namespace Proto
{
    /// <summary>
    /// 所有协议消息的基类。IsFromPool 是唯一序列化的成员，写在子类成员之前。
    /// </summary>
    public class ProtoObject
    {
        public bool IsFromPool { get; set; }
    }
}
