using System;

[Serializable]
public class AdDateTime
{
/// <summary>
/// Year, e.g. 2012 for a date in 2012.
/// </summary>
public int year;

/// <summary>
/// Month, to be chosen from <c>AdMonth</c>.
/// </summary>
public AdMonth month;

/// <summary>
/// Day of the month, e.g. 2 or 29 for a date on the 2nd or 29th day of a month.
/// </summary>
public int day;
}

/// <summary>
/// NaN in every field marks a location with no value set.
/// </summary>
[Serializable]
public class AdLocation
{
public double latitude = double.NaN;
public double longitude = double.NaN;
public double altitude = double.NaN;
}

/// <summary>
/// Every field starts non-null, so readers need no null checks; keywords begins as an empty array.
/// </summary>
[Serializable]
public class AdMobTarget
{
/// <summary>
/// Gender of the user. If set, it should be one of the elements in
/// <c>AdGender</c>.
/// </summary>
public AdGender gender;

/// <summary>
/// Birthday of the user.
/// </summary>
public AdDateTime birthday = new AdDateTime();

/// <summary>
/// Keywords that will be used to help customize your ad experience.
/// </summary>
public string[] keywords = new string[0];

/// <summary>
/// Location of the user.
/// </summary>
public AdLocation location = new AdLocation();
}
