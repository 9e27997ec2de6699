/*
 * Holds the data for one hit taken from another player's attack, along with helpers that derive
 * values from it. The three FightInfo properties each scan fightInfoList and return the first
 * entry that matches a direction and an attack type. They return null when the list is null, empty
 * or has no match. GetEnemyWeaponItemName relies on GetEnemyWeaponItem, which turns a null
 * beginEnemyWeapon into 0. It then treats 0 as bare hands and looks up any other id in
 * GameDB.item.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace BlackSurvival.Model
{
    public class EnemyInfoResult
    {
        public List<EnemyInfomation> enemyInformations;
    }

    public class DamagedByUserAttack
    {
        public string enemyNickname;

        public Equipments equipments;

        public CharacterAbility characterAbility;

        public EnemyInfomation enemyInformation;
        
        public List<FightInfo> fightInfoList;

        public List<FieldItem> items;

        public int? beginEnemyWeapon;

        public FightInfo myFightResult
        {
            get
            {
                if (fightInfoList == null || fightInfoList.Count <= 0)
                    return null;

                // List.Find returns the first entry in list order, so only one normal or combat
                // attack is reported even when several are present.
                return fightInfoList.Find(find => find.IsMyAttack() && (find.fightAttackType == FightAttackType.Normal || find.fightAttackType == FightAttackType.Combat )); 
            }
        }

        public FightInfo enemyFightResult
        {
            get
            {
                if (fightInfoList == null || fightInfoList.Count <= 0)
                    return null;

                return fightInfoList.Find(find => find.IsMyDefence() && (find.fightAttackType == FightAttackType.Normal || find.fightAttackType == FightAttackType.Combat )); 
            }
        }

        public FightInfo enemyCast
        {
            get
            {
                if (fightInfoList == null || fightInfoList.Count <= 0)
                    return null;

                // Skill entries are kept apart from the normal and combat results above, so a
                // defence entry can match at most one of the two defence properties.
                return fightInfoList.Find(find => find.IsMyDefence() && find.fightAttackType == FightAttackType.Skill); 
            }
        }

        public float characterOffence;
        
        public float characterDefence;
        
        
        public bool exhaust;

        public float exhaustDamage;

        public DamagedByUserAttack(){}

        public int GetEnemyWeaponItem()
        {
            if (beginEnemyWeapon != null)
            {
                return beginEnemyWeapon.Value;
            }
            return 0;
        }

        public string GetEnemyWeaponItemName()
        {
            int enemyWeaponItemId = GetEnemyWeaponItem();
            if (enemyWeaponItemId == 0)
            {
                // A weapon id of 0 means no weapon, so a fixed localized name is returned without
                // a database lookup.
                return "주먹";
            }

            return GameDB.item.Find(enemyWeaponItemId).GetItemName();
        }
    }
}
