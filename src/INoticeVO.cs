using UnityEngine;


/// <summary>
/// notice参数接口
/// </summary>
public interface INoticeVO : IData
{
    /// <summary>
    /// notice内容
    /// </summary>
    string content { get; set; }
}
