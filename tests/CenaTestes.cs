using System.Globalization;
using System.Linq;
using Xunit;

// The scene and the engine stand-in are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job through the example's scene, driven by frame words and read from the state it prints.
/// </summary>
public class CenaTestes
{
    // The value of key on the printed line of that object.
    static string V(string estado, string objeto, string chave) =>
        estado.Split('\n').First(l => l.StartsWith(objeto + " ")).Split(' ').First(p => p.StartsWith(chave + "=")).Substring(chave.Length + 1);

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
        Assert.Equal("2", V(Cena.Roda("speed=0 *30"), "Caminhao", "gear"));

        Cena.Roda("V");
        Cena.Roda("*30");
        Assert.Equal("0", V(Cena.Roda("V"), "Caminhao", "gear")); // reverse, through neutral
        Cena.Roda("*30");
        string s = Cena.Roda("Mouse0");
        Assert.True(F(s, "Caminhao", "currentTorque") < 0);
        Assert.True(F(s, "Caminhao", "motor") < 0);
    }

    [Fact]
    public void FreioPeloControles()
    {
        Cena.Monta();
        string s = Cena.Roda("Mouse1 *2");
        Assert.Equal("on", V(s, "Luzes", "freio"));
        Assert.Equal("on", V(s, "Carreta", "freio"));
        Assert.Equal("1000", V(s, "Carreta", "brake"));

        s = Cena.Roda("*2");
        Assert.Equal("off", V(s, "Luzes", "freio"));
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
        s = Cena.Roda("Caminhao.OlhaLado(1) *10");
        Assert.Equal("0,3,-20.4", V(s, "Camera", "pos"));
        Assert.Equal("0", V(s, "Camera", "olhar")); // refused away from the cab

        Cena.Roda("C");
        Cena.Roda("");
        Cena.Roda("C");
        Cena.Roda(""); // back on the cab
        s = Cena.Roda("Caminhao.OlhaLado(1)");
        Assert.Equal("Cabine", V(s, "Camera", "parent"));
        Assert.Equal("60", V(s, "Camera", "olhar"));
    }
}
