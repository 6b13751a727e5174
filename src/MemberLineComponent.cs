/*
 * Fills one member row with a name label and a job label, and registers the row's four layout
 * elements with a shared grid handler.
 */
using Assets.Scripts.Components.Layout;
using UnityEngine;
using UnityEngine.UI;

public class MemberLineComponent : MonoBehaviour
{
    [SerializeField]
#pragma warning disable CS0649
    private LayoutGridElement _container;

    [SerializeField]
    private LayoutGridElement _textContainer;

    [SerializeField]
    private Text _nameText;

    [SerializeField]
    private LayoutGridTextElement _nameTextElement;

    [SerializeField]
    private Text _jobText;

    [SerializeField]
    private LayoutGridTextElement _jobTextElement;
#pragma warning restore CS0649

    public void Init(LayoutGridHandler handler, string nameText, string jobText)
    {
        RegisterLayoutElementToHandler(_container, handler);
        RegisterLayoutElementToHandler(_textContainer, handler);
        RegisterLayoutElementToHandler(_nameTextElement, handler);
        RegisterLayoutElementToHandler(_jobTextElement, handler);

        _nameText.text = nameText;
        _jobText.text = jobText;
    }

    /// <summary>
    /// The handler is assigned first and registration follows, so every element of the row ends up
    /// attached to the same handler that was passed to Init.
    /// </summary>
    private void RegisterLayoutElementToHandler(LayoutGridBaseElement element, LayoutGridHandler handler)
    {
        element.Handler = handler;
        element.RegisterToHandler();
    }
}
