/// <summary>
/// The data a view is given through InitData.
/// </summary>
public interface IData
{
}
