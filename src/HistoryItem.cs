/*
 * Holds the image and four text references one history row displays.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryItem : MonoBehaviour
{
    public Image imgBottom;
    public Text labIndex;
    public Text labDate;
    public Text labSpendTim;
    public Text labScore;
}
