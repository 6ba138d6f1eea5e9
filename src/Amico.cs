/*
 * Holds one friend record: an id, a name, an avatar number, and point and io strings, all set only
 * by the constructor and read through getters.
 */
using UnityEngine;

public class Amico
{
	private string id;	
	private string name;
	private string point;
	private string io;
	private int avatar;

	/// <summary>
	/// When point or io is omitted, it defaults to the string "0" rather than a number.
	/// </summary>
	public Amico(string id, string name, int avatar, string point="0", string io="0")
	{
		this.id = id;
		this.name = name;
		this.avatar = avatar;
		this.point = point;
		this.io = io;
	}
	public string GetId() {return id;}
	public string GetName() {return name;}
	public int GetAvatar() {return avatar;}
	public string GetPoint() {return point;}
	public string GetIo() {return io;}
	public override string ToString ()
	{
		return name;		
	}

}
