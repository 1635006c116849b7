/*
 * Per-friend display state for the select-friend list. Both constructors start with Selected true
 * and Mode None, so every friend begins ticked and idle.
 */
using UnityEngine;

namespace SelectFriend
{
	public class PersonDisplayData : SocialArea.PersonDispalyData
	{
		public bool Selected;

		public bool Invite;

		public bool CanInvite;

		public ViralMode Mode;

		public PersonDisplayData()
		{
			Selected = true;
			Mode = ViralMode.None;
		}

		public PersonDisplayData(SocialProfile profile)
			: base(profile)
		{
			Selected = true;
			Mode = ViralMode.None;
		}
	}
}
