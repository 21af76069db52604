/*
 * Clears the placeholder text when the UI element this sits on gets selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlaceHolderFocus : MonoBehaviour, ISelectHandler
{
    [SerializeField] private Text placeHolderText;

    public void OnSelect(BaseEventData data)
    {
        placeHolderText.text = string.Empty;
    }
}
