/*
 * Asks the user to write a review, in one of two modes set by UpdateParam. In write mode, button 0
 * sends a review request and blocks input until the ack arrives. The ack updates the coin balance
 * and then either opens the store or reopens this popup in already-received mode, which ends the
 * review prompt.
 */
using UnityEngine;

public class PopupReview : PopupBase
{
	public enum TYPE
	{
		WriteReview	= 0,
		AlreadyReceivedReview,
	}
	
	public FT_Text m_txtSign;
	private TYPE m_eType;
	public FT_Text[] m_txtButton = new FT_Text[2];
	
	public override void Init(PopupBase.delegateOnClicked handler)
	{	
		base.Init(handler);
	}
	
	public override void UpdateParam(params object[] _Params)
	{
		base.UpdateParam(_Params);

		// Unboxing to int accepts either a boxed int or a boxed TYPE, and the ack handler passes a
		// TYPE.
		m_eType = (TYPE)(int) _Params[0];
		
		m_txtSign.SetText( (string) _Params[1]);
		m_txtButton[0].SetText((string) _Params[2]);
		m_txtButton[1].SetText((string) _Params[3]);
	}
	
	protected override void OnContentClicked(int index)
	{
		if(m_eType== TYPE.WriteReview)
		{
			WriteReview(index);
		}
		else
		{
			AlreadyReceivedReview(index);
		}
	}
	
	private void WriteReview(int _nIndex)
	{
		switch(_nIndex)
		{
			case 0:		//작성하기
				// The ack handler is registered before the packet is sent so that a fast reply is
				// not missed; the handler removes itself once it has run.
				BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_RequestReviewWriteAck>( OnG2C_RequestReviewWriteAck );

				C2G_RequestReviewWrite Review = new C2G_RequestReviewWrite();
				BRIVONOR.Singleton<Network>.Instance.SendPacket(Review);
				
				GUI_Main.Instance.BlockInput(true , true, true);
				break;
			case 1:		//나중에
				// Records when the prompt was postponed, along with the Later state.
				GlobalData.Instance.ShowReview = GlobalEnum.ReviewType.Later;
				GlobalData.Instance.PrevReviewTime = System.DateTime.Now;
				break;
		}
	}
	
	private void AlreadyReceivedReview(int _nIndex)
	{
		// Either button ends the review prompt; only button 0 opens the store.
		GlobalData.Instance.ShowReview = GlobalEnum.ReviewType.End;
		
		switch(_nIndex)
		{
			case 0:		//장터로 이동
				GoStore.Instance.Active();
				break;
			case 1:		//돌아가기
				break;
		}
	}
	
	private void OnG2C_RequestReviewWriteAck( G2C_RequestReviewWriteAck _Packet )
	{
		GUI_Main.Instance.BlockInput(false, true, true);
		
		BRIVONOR.Singleton<NetworkData>.Instance.Coin = _Packet.point;
		
		if(_Packet.is_give)
		{
			GlobalData.Instance.ShowReview = GlobalEnum.ReviewType.ProvidedPoint;
			GoStore.Instance.Active();
		}
		else
		{
			PopupBackground GetPopup = GUI_Main.Instance.Popup(PopupControl.Kind.Review, null);
			GetPopup.UpdateParam(TYPE.AlreadyReceivedReview
				                , GlobalData.GetString(StringDataEnum.POPUPTEXT.ALREADY_RECEIVED_REVIEW)
				                , GlobalData.GetString(StringDataEnum.UITEXT.REVIEW_WRITE)
				                , GlobalData.GetString(StringDataEnum.UITEXT.REVIEW_CLOSE));
		}
		
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_RequestReviewWriteAck>( OnG2C_RequestReviewWriteAck );
	}
}
