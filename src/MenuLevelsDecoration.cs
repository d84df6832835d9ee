/*
 * Turns on the left and right decorations of the world chosen in GameMain, but only when
 * showDecoration is set. The world is read once, in Start. A pair is switched on only if both of
 * its objects are assigned. Decorations of other worlds are never deactivated here, so whatever
 * state the scene gives them stays.
 */
using UnityEngine;

public class MenuLevelsDecoration : MonoBehaviour {

    [SerializeField] private bool showDecoration;
    [SerializeField]private GameObject world1DecorationRight;
    [SerializeField]private GameObject world1DecorationLeft;
    [SerializeField]private GameObject world2DecorationRight;
    [SerializeField]private GameObject world2DecorationLeft;
    [SerializeField]private GameObject world3DecorationRight;
    [SerializeField]private GameObject world3DecorationLeft;
    [SerializeField]private GameObject world4DecorationRight;
    [SerializeField]private GameObject world4DecorationLeft;

    /// <summary>
    /// Stays 0 when GameMain is absent, which matches no world, so no decoration is shown.
    /// </summary>
    private int selectedWorld;

	// Use this for initialization
	void Start () {
        if (showDecoration)
        {
            if (GameMain.Instance != null)
            {
                selectedWorld = GameMain.Instance.getSelectedWorld();
            }

            if (selectedWorld == 1)
            {
                // If either half of a pair is unassigned, the whole pair stays hidden rather than
                // showing one side.
                if (world1DecorationLeft != null && world1DecorationRight != null)
                {
                    world1DecorationLeft.SetActive(true);
                    world1DecorationRight.SetActive(true);
                }

            }
            else if (selectedWorld == 2)
            {
                if (world2DecorationLeft != null && world2DecorationRight != null)
                {
                    world2DecorationLeft.SetActive(true);
                    world2DecorationRight.SetActive(true);
                }
            }
            else if (selectedWorld == 3)
            {
                if (world3DecorationLeft != null && world3DecorationRight != null)
                {
                    world3DecorationLeft.SetActive(true);
                    world3DecorationRight.SetActive(true);
                }
            }
            else if (selectedWorld == 4)
            {
                if (world4DecorationLeft != null && world4DecorationRight != null)
                {
                    world4DecorationLeft.SetActive(true);
                    world4DecorationRight.SetActive(true);
                }
            }
        }
	}
}
