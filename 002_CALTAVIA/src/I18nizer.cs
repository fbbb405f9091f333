/*
 * Holds a Key string and a label field; Start is empty.
 */
using UnityEngine;

public class I18nizer : MonoBehaviour {


    public string Key;
    UILabel Label;

    void Start()
    {
    }


}
