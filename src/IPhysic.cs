/// <summary>
/// Интерфейс для физических объектов мира
/// </summary>
public interface IPhysic
{
    event System.Action ObjectDestroyed;        //событие в момент разрушения объекта
}
