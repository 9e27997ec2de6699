/*
 * Holds the state of one map area on the client: its restriction status, occupancy, monsters,
 * corpses and the effect flags set by area skills. FieldInfomation stores one of these per area
 * type. InitFieldStatusSet turns a FieldStatusSet into the matching flag. The restriction count,
 * together with status, decides whether a restriction is permanent.
 */
namespace BlackSurvival.Model
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class MiniMapData
    {
        public FieldStatus status;
        public bool isMyPlace;
        public int userCount;
        public int mob;
        public bool seekPlace;
        public bool peaceZone;
        public bool noItemSearchZone;
        public bool burnZone;
        public List<long> corpse;
        public bool installedRobot;
        /// <summary>
        /// Private. Only the constructor and SetRestrictionRemianCount write it, and only the two
        /// permanent-restriction checks read it.
        /// </summary>
        private int restrictionRemainCount;

        public TimeTrailStatus trailStatus;

        public MiniMapData(FieldStatus status, int restrictionRemainCount)
        {
            this.status = status;
            this.isMyPlace = false;
            this.userCount = 0;
            this.mob = 0;
            this.corpse = new List<long>();
            this.seekPlace = false;
            this.peaceZone = false;
            this.burnZone = false;
            this.installedRobot = false;
            this.noItemSearchZone = false;
            this.restrictionRemainCount = restrictionRemainCount;
            this.trailStatus = TimeTrailStatus.NONE;
        }

        /// <summary>
        /// Only sets flags and never clears them; clearing is left to FieldInfomation's Clear
        /// methods. Skill ids outside the five cases are ignored. TIME_TRAIL_FIRMING moves
        /// trailStatus to FILMING, and TIME_TRAIL_END moves it to FILMING_COMPLETE.
        /// </summary>
        public void InitFieldStatusSet(FieldStatusSet statusSet)
        {
            switch ((Skill)statusSet.skillId)
            {
                case Skill.ARSON_E:
                    this.burnZone = true;
                    break;
                case Skill.PEACEMAKER_E:
                    this.peaceZone = true;
                    break;
                case Skill.NO_EXCAVATION_E:
                    this.noItemSearchZone = true;
                    break;
                case Skill.TIME_TRAIL_FIRMING:
                    this.trailStatus = TimeTrailStatus.FILMING;
                    break;
                case Skill.TIME_TRAIL_END:
                    this.trailStatus = TimeTrailStatus.FILMING_COMPLETE;
                    break;
            }
        }

        /// <summary>
        /// True when any of these holds: a monster count above 0, seekPlace, at least one corpse,
        /// an installed robot, or any time-trail status. Zone flags such as peaceZone or burnZone
        /// alone give false.
        /// </summary>
        public bool UsePrivateSkill()
        {
            if (this.mob > 0)
                return true;

            if (this.seekPlace == true)
                return true;

            if (this.corpse.Count > 0)
                return true;

            if (this.installedRobot == true)
                return true;

            if (this.trailStatus != TimeTrailStatus.NONE)
                return true;

            return false;
        }

        public void SetRestrictionRemianCount(int restrictionRemainCount)
        {
            this.restrictionRemainCount = restrictionRemainCount;
        }

        /// <summary>
        /// Permanent means Ban with no restriction count left. For example, Ban with count 2 gives
        /// false. PreBan with 0 is answered by IsReservedForeverRestriction instead.
        /// </summary>
        public bool IsForeverRestriction()
        {
            if(this.status == FieldStatus.Ban && this.restrictionRemainCount == 0)
            {
                return true;
            }
            return false;
        }

        public bool IsReservedForeverRestriction()
        {
            if(this.status == FieldStatus.PreBan && this.restrictionRemainCount == 0)
            {
                return true;
            }
            return false;
        }
    }
}
