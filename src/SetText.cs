/*
 * Picks one of two inspector-set messages at startup: the French one only when the last culture
 * used is exactly "fr-FR", and the English one otherwise.
 */
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;

public class SetText : MonoBehaviour
{
    public string frenchMessage;
    public string englishMessage;

    private void Start()
    {
        Text text = GetComponent<Text>();
        if (ZappitiBusiness.Instance.Configuration.LastCultureUsed == "fr-FR")
        {
            text.text = frenchMessage;
        }
        else
        {
            text.text = englishMessage;
        }
    }

    private void Update()
    {
    }
}
