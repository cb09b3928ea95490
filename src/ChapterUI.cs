/*
 * Holds a chapter index and the level buttons that belong to it.
 */
using UnityEngine;

public class ChapterUI : MonoBehaviour
{
	public int chapterIndex;
	
	public LevelUIButton[] levels;
}
