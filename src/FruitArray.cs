using UnityEngine;

/// <summary>
/// FruitArray holds the number of fruits given to init.
/// </summary>
public class FruitArray : MonoBehaviour
{
    public int fruitCount;
    public void init(int count){
        fruitCount = count;
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
