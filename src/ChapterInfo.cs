using UnityEngine;

/// <summary>
/// Класс для хранения вспомогательной информации для глав
/// </summary>
[System.Serializable]
public struct ChapterInfo
{
    public ChapterUI chapterUI; //ссылка на соответствующй UI для главы
    public GatesUI gatesUI;
}
