using System;

public class AndroidJavaUti
{
	/// <summary>
	/// The external storage root, which Android gives every process in EXTERNAL_STORAGE.
	/// </summary>
	public static string CurrentSDCardPath
	{
		get { return Environment.GetEnvironmentVariable("EXTERNAL_STORAGE"); }
	}
}
