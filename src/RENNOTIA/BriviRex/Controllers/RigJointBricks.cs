/*
 * Component that only stores a serialized list of JointBrickData entries.
 */
using System.Collections.Generic;
using UnityEngine;
using LEGOModelImporter;
using LEGO;

namespace RENNOTIA.BriviRex.Controllers
{
    public class RigJointBricks : MonoBehaviour
    {
        [SerializeField]
        public List<JointBrickData> JointData;

    }
}
