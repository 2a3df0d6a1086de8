using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene and the engine stand-in are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job through the example's scene, driven by frame words and read from the state it prints.
/// </summary>
public class CenaTestes
{
    // The printed line of that object, and the value of key on it.
    static string Linha(string estado, string objeto) => estado.Split('\n').First(l => l.StartsWith(objeto + " "));

    static string V(string estado, string objeto, string chave) =>
        Linha(estado, objeto).Split(' ').First(p => p.StartsWith(chave + "=")).Substring(chave.Length + 1);

    static float F(string estado, string objeto, string chave) =>
        float.Parse(V(estado, objeto, chave), CultureInfo.InvariantCulture);

    [Fact]
    public void Conducao()
    {
        Cena.Monta();
        string s = Cena.Roda("mouse=800 Mouse0");
        Assert.Equal("18", V(s, "Caminhao", "steer")); // 0.6 of maxAngle 30
        Assert.True(F(s, "Caminhao", "motor") > 0);
        Assert.Equal("1,0.5,-2", V(s, "Caminhao", "roda")); // the visual took its collider's pose

        // Gear 2 (ratio 6) at 13 km/h: 500 + 13 / (130 / 6) * 2000.
        s = Cena.Roda("Caminhao.automatic=false speed=13 Mouse0 *2");
        Assert.Equal("1700", V(s, "Caminhao", "myRpm"));
        Assert.Equal("1", V(s, "Caminhao", "volume"));
        Assert.Equal("1.18", V(s, "Caminhao", "pitch"));
        Assert.Equal("27.2", V(s, "Caminhao", "exhaust"));

        s = Cena.Roda("Mouse1");
        Assert.Equal("1000", V(s, "Caminhao", "brake"));
        Assert.Equal("0", V(s, "Caminhao", "motor"));
    }

    [Fact]
    public void CaixaDeMarchas()
    {
        Cena.Monta();
        Assert.Equal("4", V(Cena.Roda("speed=30 Mouse0"), "Caminhao", "gear")); // 2 skips to 4
        Assert.Equal("8", V(Cena.Roda("Mouse0 *30"), "Caminhao", "gear")); // 4, 6, 8, where myRpm is under shiftUpRpm
        Assert.Equal("9", V(Cena.Roda("F"), "Caminhao", "gear")); // by hand, one at a time from 7 up
        Assert.Equal("6", V(Cena.Roda("speed=12 *5"), "Caminhao", "gear")); // down while myRpm is under shiftDownRpm
        Assert.Equal("2", V(Cena.Roda("Caminhao.automatic=false speed=0 *30"), "Caminhao", "gear")); // at once, not shift by shift

        Cena.Roda("V");
        Cena.Roda("*30");
        Assert.Equal("0", V(Cena.Roda("V"), "Caminhao", "gear")); // reverse, through neutral
        Cena.Roda("*30");
        string s = Cena.Roda("Mouse0");
        Assert.True(F(s, "Caminhao", "currentTorque") < 0);
        Assert.True(F(s, "Caminhao", "motor") < 0);

        // Six forward gears, 2 to 7: from gear 6 each way up takes the last gear, not one past it.
        foreach (bool subida in new[] { false, true })
        {
            Cena.Monta();
            DORVENIX_Physics fisica = GameObject.Find("Caminhao").GetComponent<DORVENIX_Physics>();
            fisica.gearRatios = fisica.gearRatios.Take(8).ToArray();
            if (subida) GameObject.Find("EixoFrente").transform.localPosition = new Vector3(0f, 0.7f, 3f);
            Assert.Equal("7", V(Cena.Roda("Caminhao.gear=6 speed=45"), "Caminhao", "gear")); // myRpm 2300
        }
        Cena.Roda("Caminhao.automatic=false Caminhao.gear=6 *30");
        Assert.Equal("7", V(Cena.Roda("F"), "Caminhao", "gear"));
    }

    [Fact]
    public void FreioPeloControlesECarreta()
    {
        Cena.Monta();
        Assert.Equal("1,0.5,-17", V(Cena.Roda(""), "Carreta", "roda")); // the visual took its collider's pose
        string s = Cena.Roda("Mouse1 *2");
        Assert.Equal("on", V(s, "Luzes", "freio"));
        Assert.Equal("on", V(s, "Carreta", "freio"));
        Assert.Equal("1000", V(s, "Carreta", "brake"));

        s = Cena.Roda("*2");
        Assert.Equal("off", V(s, "Luzes", "freio"));
        Assert.Equal("off", V(s, "Carreta", "freio"));
        Assert.Equal("0", V(s, "Carreta", "brake"));

        s = Cena.Roda("Mouse0 Mouse1 *2"); // the throttle wins
        Assert.Equal("off", V(s, "Carreta", "freio"));
        Assert.Equal("0", V(s, "Carreta", "brake"));
    }

    [Fact]
    public void CameraSegueEOlhaLado()
    {
        Cena.Monta();
        Cena.Roda("speed=36 *10"); // 0.2 m a frame
        Cena.Roda("C");
        string s = Cena.Roda("*2"); // C released: the chase camera
        Assert.Equal("none", V(s, "Camera", "parent"));
        Assert.Equal("0,3,-22.4", V(s, "Camera", "pos")); // the trailer's distance 25 behind the truck at 2.6
        Assert.Equal("off", V(s, "Camera", "olhaLado"));
        Assert.Equal("0,3,-20.4", V(Cena.Roda("*10"), "Camera", "pos"));

        Cena.Roda("C");
        Cena.Roda("");
        Assert.Equal("0", V(Cena.Roda("Caminhao.OlhaLado(1)"), "Camera", "olhar")); // refused on the orbit camera
        Cena.Roda("C");
        Cena.Roda(""); // back on the cab
        s = Cena.Roda("Caminhao.OlhaLado(1)");
        Assert.Equal("Cabine", V(s, "Camera", "parent"));
        Assert.Equal("60", V(s, "Camera", "olhar"));
    }

    [Fact]
    public void LuzesDoCaminhao()
    {
        Cena.Monta();
        Cena.Roda("");
        Assert.Equal("on", V(Cena.Roda("Caminhao.LigaFarol"), "Luzes", "farol"));
        Assert.Equal("off", V(Cena.Roda("Caminhao.DesligaFarol"), "Luzes", "farol"));

        Cena.Roda("V");
        Cena.Roda("*30");
        Cena.Roda("V");
        Assert.Equal("on", V(Cena.Roda("*30"), "Luzes", "re"));
        Cena.Roda("F");
        Assert.Equal("off", V(Cena.Roda("*30"), "Luzes", "re"));

        // Each tempoSeta (15 frames) the signal flips, starting dark; read mid-phase.
        Assert.Equal("off", V(Cena.Roda("Caminhao.statusSetas=1 *8"), "Luzes", "setaDir"));
        string s = Cena.Roda("*15");
        Assert.Equal("on", V(s, "Luzes", "setaDir"));
        Assert.Equal("off", V(s, "Luzes", "setaEsq"));
        Assert.Equal("off", V(Cena.Roda("*15"), "Luzes", "setaDir"));
        s = Cena.Roda("Caminhao.statusSetas=2 *15");
        Assert.Equal("off", V(s, "Luzes", "setaDir"));
        Assert.Equal("on", V(s, "Luzes", "setaEsq"));
        Assert.Equal("off", V(Cena.Roda("Caminhao.statusSetas=3"), "Luzes", "setaEsq"));
    }

    [Fact]
    public void TrocaDeCamera()
    {
        Cena.Monta();
        string[] esperado =
        {
            "index=0 parent=Cabine pos=-0.5,2.5,1.5 orbit=off effects=off far=500 maos=on motorista=off segue=off",
            "index=1 parent=none pos=0,4,-12 orbit=off effects=off far=500 maos=off motorista=on segue=on",
            "index=2 parent=Orbita pos=0,3,0 orbit=on effects=off far=500 maos=off motorista=on segue=off",
        };
        Assert.StartsWith("Camera " + esperado[0], Linha(Cena.Roda(""), "Camera"));
        foreach (int camera in new[] { 1, 2, 0 })
        {
            Cena.Roda("C");
            Assert.StartsWith("Camera " + esperado[camera], Linha(Cena.Roda(""), "Camera")); // on release
        }
    }

    [Fact]
    public void EfeitosVisuais()
    {
        Cena.Monta();
        PlayerPrefs.SetInt("vEffects", 1);
        PlayerPrefs.SetInt("nQuali", 1);
        string s = Cena.Roda("");
        Assert.Equal("on", V(s, "Camera", "effects"));
        Assert.Equal("1000", V(s, "Camera", "far"));
        Assert.Equal("off", V(Cena.Roda("Caminhao.DesligaEfeitos"), "Camera", "effects"));
        Assert.Equal(0, PlayerPrefs.GetInt("vEffects"));
        Assert.Equal("on", V(Cena.Roda("Caminhao.LigaEfeitos"), "Camera", "effects"));
        Assert.Equal(1, PlayerPrefs.GetInt("vEffects"));

        PlayerPrefs.SetInt("mMaos", 1);
        Assert.Equal("off", V(Cena.Roda("Caminhao.EscondeMostraMaos"), "Camera", "maos"));
    }

    [Fact]
    public void Retrovisores()
    {
        Cena.Monta();
        PlayerPrefs.SetInt("retroDir", 1); // left a screen, right a mirror camera
        Cena.Roda("");
        string[] esperado =
        {
            "cameraEsq=off cameraDir=off telaEsq=on telaDir=off fakeEsq=on fakeDir=on",
            "cameraEsq=off cameraDir=on telaEsq=off telaDir=off fakeEsq=on fakeDir=off",
            "cameraEsq=off cameraDir=on telaEsq=on telaDir=off fakeEsq=on fakeDir=off",
            "cameraEsq=off cameraDir=off telaEsq=off telaDir=off fakeEsq=on fakeDir=on",
        };
        foreach (string retrovisores in esperado)
            Assert.Equal("Retrovisores " + retrovisores, Linha(Cena.Roda("Caminhao.MudaStatusRetro"), "Retrovisores"));
    }

    [Fact]
    public void Ceu()
    {
        Cena.Monta();
        Assert.Equal("0", V(Cena.Roda(""), "Ceu", "on"));
        Assert.Equal("1", V(Cena.Roda("Ceu.TrocaSky"), "Ceu", "on"));
        Assert.Equal("2", V(Cena.Roda("Ceu.TrocaSky"), "Ceu", "on"));
        Assert.Equal("0", V(Cena.Roda("Ceu.TrocaSky"), "Ceu", "on"));
    }

    [Fact]
    public void Suspensao()
    {
        Cena.Monta();
        Cena.Roda("");
        // sprungMass 1500, naturalFrequency 10, dampingRatio 0.8, targetPosition 0.5.
        foreach (WheelCollider roda in GameObject.Find("Caminhao").transform.GetComponentsInChildren<WheelCollider>())
        {
            Assert.Equal(150000, roda.suspensionSpring.spring, 0.1);
            Assert.Equal(2 * 0.8 * 15000, roda.suspensionSpring.damper, 0.1);
            Assert.Equal(1500 * 9.81 / (0.5 * 150000), roda.suspensionDistance, 0.0001);
        }
    }

    [Fact]
    public void CarroSimples()
    {
        Cena.Monta();
        string s = Cena.Roda("Horizontal=0.5 Vertical=-1");
        Assert.Equal("15", V(s, "Carro", "steer")); // a front wheel
        Assert.Equal("-300", V(s, "Carro", "motor")); // a rear wheel
        Assert.Equal("11,0.5,-1.5", V(s, "Carro", "forma")); // its shape, on its collider's pose
    }

    // The rules under the gearbox: gear 2 at 13 km/h gives myRpm 1700, above shiftUpRpm (1500) and below
    // shiftUpRpmSubida (1950).
    [Fact]
    public void NaSubidaACaixaSobeMaisTarde()
    {
        Cena.Monta();
        Assert.Equal("4", V(Cena.Roda("speed=13 Mouse0"), "Caminhao", "gear"));

        Cena.Monta();
        GameObject.Find("EixoFrente").transform.localPosition = new Vector3(0f, 0.7f, 3f); // 0.2 above the rear
        Assert.Equal("2", V(Cena.Roda("speed=13 Mouse0"), "Caminhao", "gear"));
        Assert.Equal("4", V(Cena.Roda("speed=17 Mouse0"), "Caminhao", "gear")); // myRpm 2069
    }

    [Fact]
    public void TrocaCortaOAceleradorEMexeNoTorque()
    {
        Cena.Monta();
        string s = Cena.Roda("speed=13 Mouse0"); // 2 to 4
        Assert.Equal("290", V(s, "Caminhao", "maxTorque"));
        Assert.Equal("0", V(Cena.Roda("Mouse0 *24"), "Caminhao", "motor")); // within timeShifting, 0.5 s
        Assert.True(F(Cena.Roda("Mouse0 *2"), "Caminhao", "motor") > 0);

        s = Cena.Roda("speed=5 Mouse0 *2"); // 4 to 3 to 2
        Assert.Equal("2", V(s, "Caminhao", "gear"));
        Assert.Equal("300", V(s, "Caminhao", "maxTorque")); // not 310
    }
}
