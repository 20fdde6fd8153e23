using UnityEngine;
using UnityEngine.UI;

public class DestructiveBehaviour : MonoBehaviour
{
    public int Life;
    public Text Texto;
    // Start is called before the first frame update
    void Start()
    {
        LifeChecker();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void LifeChecker()
    {
        // Life is kept in 0–100 and shown. At 0 the block is destroyed, so a start value of 0 or
        // less removes it at once.
        Life = Mathf.Clamp(Life, 0, 100);
        Texto.text = Life.ToString();

        if(Life <=0 )
        {
            Destroy(this.gameObject);
        }
    }

    public void ReceiveDamage()
    {
        Life--;
        LifeChecker();
    }


}
