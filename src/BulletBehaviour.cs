/*
 * Animates a tracer along a LineRenderer from start to end, moving a fixed-length segment forward
 * by a random step every 0.01 s and destroying the object once the tail reaches end.
 */
using UnityEngine;
using System.Collections;

public class BulletBehaviour : MonoBehaviour
{
	public Vector3 start;
	public Vector3 end;
	public Color baseCol;
	
	float p;	//position along the bullets path
	public bool randomize;
	
	private float bulletLength;
	private float incr_l;
	private float incr_h;
	
	//start/setup
	void Start()
	{
		StartCoroutine(trace());
	}
	
	public void setvalues(float bl, float incl, float inch)
	{
		bulletLength = bl;
		
		incr_h = inch;
		incr_l = incl;
	}
	
    IEnumerator trace()
    {
		if(randomize)
		end += (Vector3)Random.insideUnitSphere;
		Vector3 dir = (end-start).normalized;
		float len = (start-end).magnitude;
		
		
		GetComponent<LineRenderer>().SetColors(baseCol,baseCol);
		
		// Starting one length behind start makes the segment grow in; with len 10 and length 2, p
		// = -2 draws both points at start and p = 5 draws 5 to 7.
		p = -bulletLength;
        while (true)
		{
			yield return new WaitForSeconds(0.01f);
			
			GetComponent<LineRenderer>().SetPosition(0,start+dir*Mathf.Clamp(p,0,len));
			GetComponent<LineRenderer>().SetPosition(1,start+dir*Mathf.Clamp(p+bulletLength,0,len));
			
			p+= Random.Range(incr_l,incr_h);
			
			if(p>=len)
				Destroy(this.gameObject);
		}
    }
}
