using System;

namespace DataContainerJson
{
    /// <summary>
    /// Saved state of one equipment item on one car; Stuck counts its blueprint parts.
    /// </summary>
    [Serializable]
    public class EquipmentData
    {
        public EquipmentEnum TypeName;
        public int level;
        public bool Equipped;
        public int Stuck;
    }
}
