/*
 * Wraps a list of countries, each paired with its abbreviation.
 */
using System.Collections.Generic;
using UnityEngine;

public class CountryAbbreviationModel
{
    public List<CountryCode> allCountriesData;

}

public class CountryCode 
{
    public string name;
    public string abbreviation;
}
