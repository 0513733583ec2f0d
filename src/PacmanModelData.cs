/*
 * Component on the model object holding the 2D and 3D parts that PacmanModel reads and switches
 * between.
 */
using UnityEngine;

public class PacmanModelData : MonoBehaviour
{
	public PCE2.PacmanModel.ModelData	m_Model2D;
	public PCE2.PacmanModel.ModelData	m_Model3D;
}
