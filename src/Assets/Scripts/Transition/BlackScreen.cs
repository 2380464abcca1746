/*
 * Plays the cover and reveal animations by setting animator bools; Idle clears both bools and
 * moves the panel to anchored position (-2020, 0).
 */
using UnityEngine;

public class BlackScreen : MonoBehaviour
{
    public Animator animator;
    public Vector3 position;
    public RectTransform rectTransform;

    public void HideScreen()
    {
        animator.SetBool("HideAnim",true);
    }

    public void ShowScreen()
    {
        animator.SetBool("ShowAnim",true);
    }

    public void Idle()
    {
        animator.SetBool("HideAnim",false);
        animator.SetBool("ShowAnim",false);
        rectTransform.anchoredPosition = new Vector3(-2020,0,0);
    }
}
