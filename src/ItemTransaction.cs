using UnityEngine;
using UnityEngine.UI;

 /// <summary>
 /// Empty component.
 /// </summary>
 public class ItemTransaction : MonoBehaviour
 {
     // Start is called before the first frame update
     void Start()
     {
 
     }
 
     // Update is called once per frame
     void Update()
     {
 
     }
 }
