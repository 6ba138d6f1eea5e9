// Stand-in for the host: the Player-only test scenes (not in the build order): "ApiTest" for WackAttackScript, "TestDevice" for zGameControllerTestDevice.
using UnityEngine;

namespace WackAttackPlayer
{
    static class TestScenes
    {
        // The earlier test of the server API: its search box and results, drawn by WackAttackScript on its own object.
        [Scene("ApiTest")]
        static void ApiTest()
        {
            Host.EmptyScene();
            var api = Kit.Fill(Kit.Obj("WackAttackScript", typeof(WackAttackScript)).GetComponent<WackAttackScript>());
            api.popRect = new Rect(440, 260, 400, 200);
            api.popRectLbl = new Rect(460, 280, 360, 100);
            api.popRectBtn = new Rect(560, 400, 160, 40);
        }

        // The camera test on the device: a click sends the camera on to the next of the children of "Posizioni", then "Posizioni2".
        [Scene("TestDevice")]
        static void TestDevice()
        {
            var cam = Kit.MainCamera(new Vector3(0, 1, -10), Vector3.zero);
            var points = new[] { Kit.Obj("Posizioni"), Kit.Obj("Posizioni2") };
            for (int i = 0; i < 4; i++)
            {
                var p = Kit.Obj(points[i / 2].name + "/Posizione" + i);
                p.transform.position = new Vector3(10 * i, 5, -10);
                p.transform.LookAt(Vector3.zero);
            }
            var test = Kit.Obj("zController", typeof(zGameControllerTestDevice)).GetComponent<zGameControllerTestDevice>();
            test.cameraPrincipale = cam.gameObject;
            test.gameObjectPosizioni = points[0];
            test.gameObjectPosizioni2 = points[1];
        }
    }
}
