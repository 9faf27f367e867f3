// Stand-in for the page-curl book asset (Book, AutoFlip): a flip takes flipDuration of game time, then moves currentPage by two and raises OnFlip.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Book : MonoBehaviour
{
    public int currentPage;
    public UnityEvent OnFlip = new UnityEvent();
}

public class AutoFlip : MonoBehaviour
{
    public Book book;
    public float flipDuration = 0.5f;

    public void FlipRightPage() { StartCoroutine(Flip(2)); }
    public void FlipLeftPage() { StartCoroutine(Flip(-2)); }

    IEnumerator Flip(int pages)
    {
        Book target = book ?? GetComponent<Book>();
        yield return new WaitForSeconds(flipDuration);
        target.currentPage += pages;
        target.OnFlip.Invoke();
    }
}
