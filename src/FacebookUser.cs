/*
 * Holds a Facebook user's first and last name, both starting empty, and a profile picture texture
 * that starts null.
 */
using UnityEngine;

public class FacebookUser
{
	private string firstName = string.Empty;
	private string lastName = string.Empty;
	private Texture profilePicture;

	public string FirstName 
	{
		get { return firstName; }
		set { firstName = value; }
	}
	
	public string LastName 
	{
		get { return lastName; }
		set { lastName = value; }
	}

	public Texture ProfilePicture
	{
		get { return profilePicture; }
		set { profilePicture = value; }
	}
}
