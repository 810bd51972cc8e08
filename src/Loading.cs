// SKELETON: replaced by the issue-3 work.
using UnityEngine;

public class Loading : MonoBehaviour
{
}
