/*
 * One guide step's data: dialog text with a speaker gender, or a UI path to target with an arrow
 * direction, offset, x/y values and three flags.
 */
using UnityEngine;

public class GuideData
{
	public enum Type
	{
		LeftDialog,
		RightDialog,
		Depth,
		LeftDepth,
		RightDepth,
	}

	public enum Gender
	{
		Boy,
		Gift,
	}

	public enum Direction
	{
		Up,
		Down,
		Left,
		Right,
		No
	}

	public Type type;

	public string content;

	public Gender gender;

	public string path;

	public Direction direction;

	public bool IsSuspended;

	public bool IsNext;

	public bool IsDelete;

	public int x;

	public int y;

	public Vector3 v3;
}
