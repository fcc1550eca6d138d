/*
 * Finds a route for this object across a graph of navmesh_point nodes with A*, from the node
 * nearest its own position to the node nearest a target. get_shortest_path fills the shared search
 * fields, runs A_star_recurse, walks my_parent links back from the end, then calls
 * refresh_all_nodes. Search flags and costs are stored on the nodes themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_functions : MonoBehaviour
{
	public List<GameObject> get_shortest_path(Vector3 theposition)
	{
		List<GameObject> newPath = new List<GameObject>();
		
		endNode = GameObject.FindGameObjectWithTag("navGod").GetComponent<navmesh_functions>().findNearest(theposition,null);
		startNode = GameObject.FindGameObjectWithTag("navGod").GetComponent<navmesh_functions>().findNearest(transform.position,null);
		
		open_list = new List<GameObject>();
		nodes_to_refresh = new List<GameObject>();
		
		nodes_to_refresh.Add(startNode);
		startNode.GetComponent<navmesh_point>().G_value=0.0f;
		// stays null if the end is never reached: no route
		first_on_back_trip = null;
		A_star_recurse(startNode);
		
		
		//work our way back up the nodes
		GameObject current_node = first_on_back_trip;
		// Collects at most 30 nodes, nearest the end first, and stops before adding the start
		// node, so the path begins at the start's neighbour and is empty if the end was never
		// reached.
		for(int i=0;i<30;i++)
		{
			if(current_node==null)
				break;
			
			newPath.Insert(0,current_node);
			current_node = current_node.GetComponent<navmesh_point>().my_parent;
			
			if(current_node==startNode)
				break;
		}
		
		//all nodes we struggle with, refresh
		refresh_all_nodes();
		Debug.Log(Time.time + " - new path generated ["+newPath.Count+"]");
		
		//produce path
		return newPath;
	}
	
	
	
	
	GameObject endNode;
	GameObject startNode;
	GameObject first_on_back_trip;
	List<GameObject>  open_list;
	List<GameObject>  nodes_to_refresh;
	
	/// <summary>
	/// Closes node, scores its unclosed neighbours with G as distance travelled and F as G plus
	/// straight-line distance to endNode, then recurses on the open node with the lowest F. Stops
	/// when endNode turns up as a neighbour or the open list runs empty.
	/// </summary>
	void A_star_recurse(GameObject node)
	{
		if(node==null)
			return;
		
		node.GetComponent<navmesh_point>().isClosed = true;
		foreach(var obj in node.GetComponent<navmesh_point>().neighbours)
		{
			if(obj.GetComponent<navmesh_point>().isClosed)
				continue;
			
			// A node can be added here more than once, once for each expanded node that reaches
			// it.
			nodes_to_refresh.Add(obj);
			
			if(obj == endNode)
			{
				obj.GetComponent<navmesh_point>().my_parent = node;
				first_on_back_trip = obj;
				return;
			}
			
			float node_dist = Vector3.Distance(node.transform.position,obj.transform.position);
			float end_dist = Vector3.Distance(obj.transform.position,endNode.transform.position);
			if(obj.GetComponent<navmesh_point>().on_open_list)
			{
				// Re-parents only when going through node is shorter, for example stored G 6
				// against 3 + step 2 = 5.
				if(node.GetComponent<navmesh_point>().G_value + node_dist < obj.GetComponent<navmesh_point>().G_value)
				{
					obj.GetComponent<navmesh_point>().my_parent = node;
					obj.GetComponent<navmesh_point>().G_value = node.GetComponent<navmesh_point>().G_value + node_dist;
					obj.GetComponent<navmesh_point>().F_value = obj.GetComponent<navmesh_point>().G_value + end_dist;
				}
			}else
			{
				obj.GetComponent<navmesh_point>().my_parent = node;
				obj.GetComponent<navmesh_point>().G_value = node.GetComponent<navmesh_point>().G_value+node_dist;
				obj.GetComponent<navmesh_point>().F_value = obj.GetComponent<navmesh_point>().G_value + end_dist;
				
				open_list.Add(obj);
				obj.GetComponent<navmesh_point>().on_open_list = true;
			}
		}
		
		//could cache, but probably pretty quick, so don't bother
		GameObject lowestF = null;
		float lowestF_VAL = float.MaxValue;
		foreach(var obj in open_list)
		{
			if(obj.GetComponent<navmesh_point>().F_value<lowestF_VAL)
			{
				lowestF_VAL = obj.GetComponent<navmesh_point>().F_value;
				lowestF = obj;
			}
		}
		
		if(lowestF!=null)
		{
			open_list.Remove(lowestF);
			A_star_recurse(lowestF);	//repeat with the node of lowest F
		}
	}
	
	
	
	
	void refresh_all_nodes()
	{
		//refresh all changed nodes
		foreach(var obj in nodes_to_refresh)
		{
			obj.GetComponent<navmesh_point>().refresh();
		}
		nodes_to_refresh.Clear();
		open_list.Clear();
	}
}
