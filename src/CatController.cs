using UnityEngine;

public class CatController : MonoBehaviour
{
    public Animator animator; // Reference to the Animator component
    public string jumpAnimationTrigger; // Animation trigger for jump
    public string walkAnimationName; // Name of walk animation state

    void Start()
    {
        // Play walk animation at the beginning
        animator.SetTrigger(walkAnimationName);

        // Call the Jump method
        Jump();

        // Schedule the next actions
        Invoke("Jump", 2.9f);

        // Timeline: jumps at 0 s and 2.9 s, idles at 5.5 s, and is destroyed 15 s later, at 20.5
        // s.
        Invoke("Stop", 5.5f);
    }

    void Jump()
    {
        // Trigger jump animation
        animator.SetTrigger(jumpAnimationTrigger);
    }

    void Stop()
    {
        // Trigger idle animation
        animator.SetTrigger("Idle");
        // Invoke finds the method by its name string, so renaming it breaks this without a compile
        // error.
        Invoke("minusNineLives", 15f);
    }

    private void minusNineLives()
    {
        Destroy(gameObject);
    }
}
