/*
 * Loads a key-to-text table for each language from its TextAsset during Awake and answers lookups
 * for the current language. Each table's index matches its LanguagesArr entry. The current index
 * is restored from PlayerPrefs at startup. SetLanguage saves the new index back and raises
 * OnChangeLanguageEvent with the new Language.
 */
using UnityEngine;
using System.Collections;
using System.IO;

[System.Serializable]
public class Language
{
    public TextAsset    MyText;
    public float        LineSpacingAddRatio;
    public Font         MyFont;
    public float        Scale = 1;
}
public class LocalizeManager : MonoBehaviour 
{
    #region variables

    #region public variables
    
    public Font     MyBaseFont;
    public Language[] LanguagesArr;    
    #endregion

    #region private variables    

    private int                         _curLanguageId;
    private Hashtable[]                 _textTablesArr;

    private string _lastSelectedLanguageString = "lastSelectedLanguage";
    #endregion    
    #endregion
    #region properties
    #region pattern
    private static LocalizeManager _reference = null;
    public static LocalizeManager Instance
    {
        get { return _reference; }
    }
    public int LanguageId
    {
        get { return _curLanguageId; }
    }
    public Language CurLanguage
    {
        get { return LanguagesArr[_curLanguageId]; }
    }
    #endregion
    #endregion
    #region unity functions
    void Awake()
    {
        _reference = this;        
        // One table per LanguagesArr entry, all built here before any GetText call can read them.
        _textTablesArr = new Hashtable[LanguagesArr.Length];
        for (int i = 0; i < _textTablesArr.Length; i++)
        {
            _textTablesArr[i] = new Hashtable();
            _textTablesArr[i].Clear();
            StringReader sr = new StringReader(LanguagesArr[i].MyText.text);
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                // An entry is a line starting with '#', followed by a key line and then a value
                // line; other non-empty lines are skipped, and the empty check keeps line[0] from
                // being read on an empty line.
                if (line != string.Empty)
                    if (line[0].CompareTo('#') == 0)
                    {
                        string key = sr.ReadLine();
                        string val = sr.ReadLine();
                        // ReadLine returns null only at the end of the text, so this branch runs
                        // when a marker sits on the last or second-to-last line. A repeated key
                        // makes Hashtable.Add throw.
                        if (key != null && val != null)
                        {
                            _textTablesArr[i].Add(key, val);
                        }
                        else
                        {
                            Debug.LogWarning("There is an unexpected empty line in languege " + i);
                        }
                    }
            }
            sr.Close();
        }
        // With no saved choice, the index comes from PortalManager.GetDefaultsLanguageId.
        _curLanguageId = PlayerPrefs.GetInt(_lastSelectedLanguageString , PortalManager.GetDefaultsLanguageId());
    }
    #endregion
    #region functions
    /// <summary>
    /// languageId must be a valid index into LanguagesArr, since GetText and CurLanguage index with
    /// it and it is saved under the key read in Awake.
    /// </summary>
    public void SetLanguage(int languageId)
    {
        _curLanguageId = languageId;
        PlayerPrefs.SetInt(_lastSelectedLanguageString , languageId);
        if (OnChangeLanguageEvent != null)
        {
            OnChangeLanguageEvent(LanguagesArr[languageId]);
        }
    }
    public string GetText(string key)
    {
        // A missing key makes the Hashtable indexer return null, so the caller gets null after a
        // warning.
        string text = (string)(_textTablesArr[_curLanguageId][key]);
        if (text == null)
        {
            Debug.LogWarning("there is no val for key " + key + " in " + LanguagesArr[_curLanguageId].MyText.name + " langauge.");
        }
        return text;
    }
    #endregion
    #region events
    public delegate void HandlerOnChangeLanguage(Language newLanguage);
    public event HandlerOnChangeLanguage OnChangeLanguageEvent;
    #endregion
}
