/*
 * Map area types with explicit values from NONE at 0 to ETC at 13, so each number stays fixed if
 * members are reordered.
 */
namespace BlackSurvival.Model
{
    public enum FieldType
    {
        NONE = 0,
        ARCHER_CENTER = 1,
        HOSPITAL = 2,
        FACTORY = 3,
        FIRE_STATION = 4,
        CLEAN_WELL = 5,
        CEMETARY = 6,
        POWCAMP = 7,
        LABORATORY = 8,
        SANDY_BEACH = 9,
        LIGHTHOUSE = 10,
        HARBOR = 11,
        POND = 12,
        ETC = 13,
    }
}
