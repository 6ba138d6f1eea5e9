/*
 * Holds the data for one match: its id, title, status, message, the two user ids and the
 * opponent's name and avatar.
 */
using System;
using UnityEngine;

public class Partita
{
	private String id;
	private String nameEnemy;
	private String user_from;
	private String user_to;
	private String title;
	private String status;
	private String msg;
	private Texture avatarEnemy;

	/// <summary>
	/// All values are set here. After construction only the avatar can change, through
	/// SetAvatarEnemy.
	/// </summary>
	public Partita (String id,String title,String status,String msg,String nameEnemy,
	                Texture avatarEnemy,String user_from,String user_to)
	{
		this.id = id;
		this.title = title;
		this.status = status;
		this.msg = msg;
		this.nameEnemy = nameEnemy;
		this.avatarEnemy = avatarEnemy;
		this.user_from = user_from;
		this.user_to = user_to;
	}

	public String GetId ()
	{
		return this.id;
	}

	public String GetTitle ()
	{
		return this.title;
	}

	public String GetNameEnemy ()
	{
		return this.nameEnemy;
	}

	public Texture GetAvatarEnemy ()
	{
		return this.avatarEnemy;
	}

	/// <summary>
	/// Replaces the avatar given at construction, for example once a texture has been loaded later.
	/// </summary>
	public void SetAvatarEnemy (Texture avatar)
	{
		this.avatarEnemy = avatar;
	}

	public String GetUserFrom ()
	{
		return this.user_from;
	}

	public String GetUserTo ()
	{
		return this.user_to;
	}
	
	public String GetStatus ()
	{
		return this.status;
	}
	
	public String GetMsg ()
	{
		return this.msg;
	}
}
