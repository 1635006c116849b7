/*
 * Flags for the viral quest conditions and whether the quest is already done, filled by
 * ViralController.CheckViralQuest.
 */
using UnityEngine;

namespace ViralDataModel
{
	public class ViralQuestData
	{
		public bool SocialNet;
		public bool Friends;
		public bool Levels;
		public bool AlreadyCompleted;
	}
}
