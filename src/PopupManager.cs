/*
 * Shows child 0 together with one chosen child of this object, then hides both after one second
 * through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetPopupActive(int popupType)
    {
        //Toggle Popup
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(popupType).gameObject.SetActive(true);

        StartCoroutine(DeactivatePopup(popupType));
    }

    IEnumerator DeactivatePopup(int popupType)
    {
        yield return new WaitForSeconds(1f);
        // Each call hides on its own timer, regardless of any later call.
        transform.GetChild(popupType).gameObject.SetActive(false);
        transform.GetChild(0).gameObject.SetActive(false);
    }

}
