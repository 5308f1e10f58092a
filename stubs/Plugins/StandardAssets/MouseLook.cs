// Stand-in for Standard Assets' MouseLook (project's global copy; asset not available here).
using System;
using UnityEngine;

[Serializable]
public class MouseLook
{
    public Quaternion m_CharacterTargetRot = Quaternion.identity;
}
