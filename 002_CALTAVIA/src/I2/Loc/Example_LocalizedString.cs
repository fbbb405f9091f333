using UnityEngine;

namespace I2.Loc
{
public class Example_LocalizedString : MonoBehaviour
{
	/// <summary>
	/// LocalizedString holds a term and converts implicitly from and to string, as Start shows.
	/// </summary>
	public LocalizedString	_MyLocalizedString;
	public string			_NormalString;
	[TermsPopup]
	public string			_StringWithTermPopup;


    void Start()
    {
		
		{
		_MyLocalizedString = "Term1";							// Setting the term to localize
		Debug.Log(_MyLocalizedString);
		}
		
		
		{
		_MyLocalizedString = "Term2";						// Changing the term from code
		string Translation = _MyLocalizedString;				// Get the translation of the term

		Debug.Log (Translation);
		}
    }
}
}
