using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// A modal box under the given parent showing a message. Confirm (or OK) and cancel close it and
/// call the chosen delegate.
/// </summary>
public class ModalBoxView : MonoBehaviour
{
    public Text messageText;
    public Image iconImage;

    private UnityAction onConfirm;
    private UnityAction onCancel;

    public static GameObject popConfirmModalBox(Transform parent, string message, UnityAction onConfirm, UnityAction onCancel)
    {
        ModalBoxView modalBoxView = pop("ConfirmModalBox", parent, message);
        modalBoxView.onConfirm = onConfirm;
        modalBoxView.onCancel = onCancel;
        return modalBoxView.gameObject;
    }

    public static GameObject popWarningModalBox(Transform parent, string message)
    {
        return pop("WarningModalBox", parent, message).gameObject;
    }

    private static ModalBoxView pop(string prefabName, Transform parent, string message)
    {
        GameObject modalBox = Instantiate(Resources.Load(prefabName)) as GameObject;
        modalBox.transform.SetParent(parent);
        ModalBoxView modalBoxView = modalBox.GetComponent<ModalBoxView>();
        modalBoxView.messageText.text = message;
        return modalBoxView;
    }

    public static void setIcon(GameObject modalBox, Sprite icon)
    {
        Image image = modalBox.GetComponent<ModalBoxView>().iconImage;
        image.sprite = icon;
        image.gameObject.SetActive(true);
    }

    public void confirmButton()
    {
        Destroy(gameObject);
        if (onConfirm != null)
        {
            onConfirm();
        }
    }

    public void cancelButton()
    {
        Destroy(gameObject);
        if (onCancel != null)
        {
            onCancel();
        }
    }
}
