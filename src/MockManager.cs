/*
 * Replaces the Circle's item list with mock items when settings enable mocks. Without a
 * GlobalPersistent instance, the Enable field decides instead.
 */
using UnityEngine;

public class MockManager : MonoBehaviour
{
    public bool Enable = false;
    public Mocks MockData;

    void Start()
    {
        if( ( (GlobalPersistent.Instance != null) && GlobalPersistent.Settings.EnableMock ) || ( (GlobalPersistent.Instance == null) && Enable ) )
        {
            var circle = FindObjectOfType<Circle>();
            circle.ChangeItemsList(MockData.ItemList);
        }
    }

   
}
