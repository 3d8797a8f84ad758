/*
 * A separate type, so that UI keeps windows apart from screens.
 */
using UnityEngine;

public class BaseWindow : BaseScreen
{
}
