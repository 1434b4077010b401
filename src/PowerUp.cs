/*
 * Spins a pickup about its z axis and bobs it around the base point given by SetPos. Each frame,
 * Update places it there, with z fixed at 0.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour
{
    public float num;
    public bool goingUp;
    public float currentPosY;
    public float currentPosX;

    void Start()
    {
        num = 0;
        goingUp = true;
    }

    void Update()
    {
        //Spin
        transform.Rotate(new Vector3(0, 0, 90) * Time.deltaTime);

        //Update position
        transform.position = new Vector3(currentPosX, currentPosY + num, 0);

        //And oscillate up and down
        if (num >= 0.5f)
        {
            goingUp = false;
        }
        if (num <= -0.5f)
        {
            goingUp = true;
        }
        if (goingUp)
        {
            num += 0.01f;
        }
        else
        {
            num -= 0.01f;
        }
    }

    //Set position
    public void SetPos(float x, float y)
    {
        currentPosX = x;
        currentPosY = y;
    }
}
