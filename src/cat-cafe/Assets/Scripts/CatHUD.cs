/*
 * Shows one cat's name and a heart bar whose fill follows that cat's satisfaction, mapping 0 to
 * 100 onto 0 to 1.
 */
using UnityEngine;

using UnityEngine.UI;

public class CatHUD : MonoBehaviour
{
    public Text nameObject;
    public Image pinkHeartObject;
    public Image valueObject;
    public Cat cat; //to be set in spawn

    RectTransform rectTransform;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        // cat must be set before Start runs; GiveBirthToCat sets it right after instantiating.
        SetName();
    }

    void Update()
    {
        UpdateSatisfaction();
    }

    public void SetName()
    {
        nameObject.text = cat.catName;
    }

    public void UpdateSatisfaction()
    {
        valueObject.fillAmount = cat.satisfactionLevel / 100;
    }
}
