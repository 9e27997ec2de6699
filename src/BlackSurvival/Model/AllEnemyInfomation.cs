/*
 * Keeps every player met in battle in a dictionary keyed by nickname, the local player included.
 * The set methods insert or replace whole entries, so the latest snapshot for a nickname wins.
 * SetEnemyDie and SetEnemyMute change fields of an existing entry in place and ignore unknown
 * names. Field queries skip dead entries, which keeps the per-field count and list in agreement.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using BlackSurvival.Model;
    
namespace BlackSurvival.Model {
    public class AllEnemyInfomation {
        private Dictionary<string, EnemyInfomation> enemyInfomations;

        public AllEnemyInfomation () {
            enemyInfomations = new Dictionary<string, EnemyInfomation> ();
        }

        public Dictionary<string, EnemyInfomation> enemyInfos
        {
            get
            {
                // Returns the live dictionary rather than a copy, so changes made through it act
                // on this store directly.
                if (enemyInfomations != null)
                    return enemyInfomations;
                return null;
            }
        }

        public EnemyInfomation GetEnemyInfomation (string _name) {

            // An empty name returns null without logging. An unknown name logs a warning before
            // returning null.
            if (string.IsNullOrEmpty(_name)) {
                return null;
            }
            
            if (enemyInfomations.ContainsKey (_name)) {
                return enemyInfomations [_name];
            }

            ArchLogger.Warning ("[AllEnemyInfomation.GetEnemyInfomation] enemyInfomation is null");
            return null;
        }

        // 실질적으로 적 정보 불러올 때는 이 함수를 이용해
        public void SetEnemyInfomation (EnemyInfomation _info) {

            if (_info == null) {
                return;
            }

            // userNickname must be non-null, because Dictionary throws on a null key.
            if (enemyInfomations.ContainsKey (_info.userNickname)) {
                enemyInfomations [_info.userNickname] = _info;
            } else {
                enemyInfomations.Add (_info.userNickname, _info);
            }
        }

        // 실질적으로 내 정보 불러올 때는 이 함수를 이용
        public void SetMyInfomation (EnemyInfomation _info) {

            // Same insert-or-replace as SetEnemyInfomation, but _info must be non-null here, since
            // nothing guards against null.
            if (enemyInfomations.ContainsKey (_info.userNickname)) {
                enemyInfomations [_info.userNickname] = _info;
            } else {
                enemyInfomations.Add (_info.userNickname, _info);
            }
        }

        public void SetEnemyDie (string _name) {
            
            if (string.IsNullOrEmpty(_name)) {
                ArchLogger.Warning ("SetEnemyDie :: Enemy NickName is null");
                return;
            }

            if (!enemyInfomations.ContainsKey (_name)) {
                ArchLogger.Warning ($"SetEnemyDie :: {_name} is not Exist");
                return;
            }
            
            enemyInfomations [_name].Dead = true;
        }

        public void SetEnemyMute (string name, bool isEnabled) {
            if (!enemyInfomations.ContainsKey (name)) return;
            enemyInfomations [name].mute = isEnabled;
        }

        public int GetCurrentFieldEnemyCount(int fieldType)
        {
            int count = 0;
            foreach (var enemyInfo in enemyInfomations.Values)
            {
                if (enemyInfo.lastEncounteredFieldType == fieldType && !enemyInfo.Dead)
                    count++;
            }
            return count;
        }

        public List<EnemyInfomation> GetFieldEnemies(int fieldType)
        {
            List<EnemyInfomation> list = new List<EnemyInfomation>();
            foreach (var enemyInfo in enemyInfomations.Values)
            {
                if(enemyInfo.lastEncounteredFieldType == fieldType && !enemyInfo.Dead)
                    list.Add(enemyInfo);
            }
            // Returns null rather than an empty list when no living player was last seen in the
            // field, so callers must check for null.
            if (list.Count <= 0)
                return null;
            return list;
        }

    }
}
