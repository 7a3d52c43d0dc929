/*
 * Empty Unity component; attaching it adds no behaviour.
 */
using UnityEngine;

public class CreateTestQuestions : MonoBehaviour
{
}
