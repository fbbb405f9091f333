/*
 * Holds sort keys for a member row. A header gets its role number plus 0.5, e.g. role 2 becomes
 * 2.5.
 */
using CALTAVIA.Network.Messages;
using UnityEngine;

public class UISortableByRole : MonoBehaviour {

    public long Power;
    public float Role;

    public void SetRole(AllianceRoleType role, long power, bool header=false) {
        Role = (int)role;
        if(header) {
            Role += 0.5f;
        }

        Power = power;
    }
}
