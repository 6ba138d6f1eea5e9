/*
 * Holds a friend's id and name, fixed at construction, plus an avatar texture that SetAvatar can
 * replace later.
 */
using UnityEngine;

public class AmicoFacebook
{
	private string id;	
	private string name;
	private Texture2D avatar;

	public AmicoFacebook(string id, string name, Texture2D avatar)
	{
		this.id = id;
		this.name = name;
		this.avatar = avatar;
	}
	public string GetId() {return id;}
	public string GetName() {return name;}
	public Texture2D GetAvatar() {return avatar;}
	public void SetAvatar(Texture2D avatar) {this.avatar = avatar;}
	/// <summary>
	/// Returns only the name, so string conversion shows the friend by name.
	/// </summary>
	public override string ToString ()
	{
		return name;		
	}
}
