/*
 * Loads two text assets on Awake. A newline-separated word list becomes a lowercase set for
 * case-insensitive word checks. A JSON document is deserialized with Json.NET into a country
 * abbreviation model used for name lookups. Each load is skipped when its asset is unassigned,
 * which leaves the set or the model null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class CsvReader : MonoBehaviour
{
    public TextAsset dictionaryTextFile;
    public TextAsset countryAbbreviationsTextFile;
    private string m_theWholeFileAsOneLongString;
    private HashSet<string> dictionaryWords;
    public CountryAbbreviationModel countryAbbreviationModelObject;

    // Use this for initialization
    public void Awake()
    {
        InitializeDictionary();
        DeserializeCountryAbbreviations();
    }


    private void InitializeDictionary()
    {
        if (dictionaryTextFile != null)
        {
            m_theWholeFileAsOneLongString = dictionaryTextFile.text;
            dictionaryWords = new HashSet<string>();
            // The text is split on CRLF if it contains any CRLF, and on LF otherwise. A trailing
            // newline adds an empty string to the set.
            if (m_theWholeFileAsOneLongString.Contains("\r\n"))
                dictionaryWords.UnionWith(m_theWholeFileAsOneLongString.ToLower().Split(new[] { "\r\n" }, StringSplitOptions.None));
            else
                dictionaryWords.UnionWith(m_theWholeFileAsOneLongString.ToLower().Split(new[] { "\n" }, StringSplitOptions.None));
        }
    }

    public bool IsWordValid(string word)
    {
        // Lowercases the input to match the stored set, so word must be non-null.
        return dictionaryWords.Contains(word.ToLower());
    }

    public void DeserializeCountryAbbreviations()
    {
        if (countryAbbreviationsTextFile != null)
        {
            var json = countryAbbreviationsTextFile.text;
            countryAbbreviationModelObject = JsonConvert.DeserializeObject<CountryAbbreviationModel>(json);
        }
    }

    public string GetCountryName(string abbreviation)
    {
        string countryName = string.Empty;
        // Linear scan that returns the name from the first exact, culture-aware match, or an empty
        // string when nothing matches.
        foreach(CountryCode country in countryAbbreviationModelObject.allCountriesData)
        {
            if(country.abbreviation.CompareTo(abbreviation) == 0)
            {
                countryName = country.name;
                break;
            }
        }
        return countryName;
    }
}
