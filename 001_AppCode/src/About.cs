/*
 * Holds the application version, database version and release date as fixed static strings.
 */
using System;
using System.Web;

public class About
{
	public About()
	{
	}
    public static readonly string Version = "5000.00";
    public static readonly string DatabaseVersion = "3002.00";
    public static readonly string ReleaseDate = "08-01-2019";
}
