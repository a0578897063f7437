/// <summary>
/// Popup with no content logic of its own; it only hides the base title after base initialisation.
/// </summary>
public class PopupFindUserImpormation : PopupBase
{
	public override void Init(delegateOnClicked handler)
	{
		base.Init(handler);
		mShowTitle = false;
	}
}
