/*
 * Component holding a material list, with no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizePrefab : UnityBehaviour
{
    public List<Material> m_material;     
}
