// Stand-in for the LEGO model importer's JointBrickData (not the real package): serialized data of one rig joint brick; the game reads none of it.
using System;

namespace LEGOModelImporter
{
    [Serializable]
    public class JointBrickData
    {
    }
}
