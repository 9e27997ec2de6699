/*
 * Plain holder for one monster's class, health values and drop info.
 */
using BlackSurvival.Model;
using UnityEngine;

namespace BlackSurvival.Model
{
	public class MonsterInfomation
    {
		public int monsterClass;
    	public float health;
    	public float sigendHealth;
		public float maxHealth;
    	public DropItemInfo dropItemInfo;
    }
}
