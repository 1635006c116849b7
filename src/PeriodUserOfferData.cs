/*
 * Offer state that turns the offer back on after a set number of days.
 */
using System;

public class PeriodUserOfferData : AutoDisableUserOfferData
{

	public PeriodUserOfferData ()
	{
	}
	
	/// <summary>
	/// When the base call returns false, this returns true only if more than GetAutoEnableDays days
	/// have passed on the auto-disable timer, and then restarts FirstVisitTime.
	/// </summary>
	public override bool ReportOfferVisited (OfferData data)
	{
		if (!base.ReportOfferVisited (data))
		{
			TimeSpan timeSpan = GetAutoDisableTimerFromStart(DateTime.Now);
			if (timeSpan.TotalDays > data.GetAutoEnableDays())
			{
				FirstVisitTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
				return true;
			}	
			return false;
		}
		return true;
	}
	
	public override void ReportOfferPurchased (OfferData data)
	{
		base.ReportOfferPurchased (data);
		// After a purchase, the start time moves GetDaysTimeout days into the future, e.g. 3 days
		// ahead for a timeout of 3.
		FirstVisitTime = (DateTime.Now + new TimeSpan(data.GetDaysTimeout(), 0, 0, 0)).ToString("yyyy.MM.dd HH:mm:ss");
	}
}
