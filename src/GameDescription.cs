/*
 * Shows a shared tooltip at this object's position while the pointer is over it. When no tooltip
 * is assigned, Awake looks up an object named Description and its DescriptionText child.
 * GameObject.Find only finds active objects, so that object must be active at that moment.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameDescription : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject descriptionObject;
    public Text descriptionText;
    public string description = string.Empty;
    
    private void Awake()
    {
        if (descriptionObject == null)
        {
            descriptionObject = GameObject.Find("Description");

        }

        if (descriptionText == null)
        {
            descriptionText = descriptionObject.transform.Find("DescriptionText").GetComponent<Text>();
        }
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        // GridSpace compares against this position to tell whether the tooltip currently belongs
        // to it.
        descriptionObject.transform.position = transform.position;
        descriptionText.text                 = description;
        descriptionObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        descriptionObject.SetActive(false);
    }
}
