/// <summary>
/// 界面数据接口: the data a view is given through InitData.
/// </summary>
public interface IData
{
}
