/*
 * A UIPopupList subclass with no added members, marked to also run in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIPopupListNoOffset : UIPopupList
{
}
