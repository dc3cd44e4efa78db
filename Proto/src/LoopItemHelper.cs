using UnityEngine;

/// <summary>
/// 循环滚动列表单个条目抽象基类
/// 所有需要被【LoopScrollHelper 循环滚动组件】复用展示的列表项，都必须继承并实现本类
/// 绑定在列表项预制体根节点上，充当该 item 的数据接收与UI刷新容器
/// </summary>
public abstract class LoopItemHelper : MonoBehaviour
{
    /// <summary>
    /// 循环滚动复用核心渲染方法
    /// 【由 LoopScrollHelper 在滚动复用时自动调用】
    /// 作用：将列表数据 + 自定义透传参数，注入当前复用的 item 中，刷新UI展示
    /// </summary>
    /// <typeparam name="T">列表数据类型，支持任意自定义数据类</typeparam>
    /// <param name="data">当前 item 要展示的数据实体</param>
    /// <param name = "args" > 可变参数：RefreshData 传入的 ParamList 内自定义参数</param>
    public abstract void SetData<T>(T data, params object[] args);
}
