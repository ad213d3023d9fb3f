/*
 * Holds two public integer row counters, both zero by default.
 */
using UnityEngine;

public class EnviromentContainer : MonoBehaviour
{
	public int rowLength						= 0;
	public int passedRowBeforeNumRows			= 0;
}
