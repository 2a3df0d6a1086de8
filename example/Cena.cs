using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The start: builds the scene that a Unity scene file would hold, then runs each line of standard input
/// as one or more frames and prints the state after it. README.md lists the frame words.
/// </summary>
public static class Cena
{
    static DORVENIX_Physics fisica;
    static float velocidade; // km/h, set by speed=K in place of the physics engine

    public static void Main()
    {
        // Runs before the first line is read, so the static physics field is set before Roda uses
        // it.
        Monta();
        string linha;
        while ((linha = Console.ReadLine()) != null) Console.Write(Roda(linha));
    }

    // A new scene: everything before it is forgotten; prefs set after this count at the first frame.
    public static void Monta()
    {
        // The GameObject constructor registers each new object with the host, so the reset has to
        // come before any object of the new scene is created.
        Host.Reset();
        Host.SetScreenWidth(1000);
        // The mouse starts at x 500, the middle of the 1000-wide screen set just above.
        Host.SetMousePosition(new Vector3(500f, 0f, 0f));
        velocidade = 0f;
        // Controles looks up the truck's scripts by type in its Start, which runs on the first
        // host frame, so those scripts only need to exist before the first frame, not before this
        // line.
        new GameObject("Controles").AddComponent<Controles>();

        GameObject camera = new GameObject("CameraPrincipal");
        camera.AddComponent<Camera>();
        camera.AddComponent<Tonemapping>();
        camera.AddComponent<ColorCorrectionCurves>();
        camera.AddComponent<bl_CameraOrbit>();
        CameraSegue segue = camera.AddComponent<CameraSegue>();

        GameObject caminhao = new GameObject("Caminhao");
        Transform c = caminhao.transform;
        segue.alvo = c;
        caminhao.AddComponent<Rigidbody>();
        fisica = caminhao.AddComponent<DORVENIX_Physics>();
        // The front wheels sit at z 3 and the rear wheels at z -2. The physics script's own rodas
        // field receives the visuals directly as the out argument.
        fisica.wheels = Rodas(c, 3f, -2f, out fisica.rodas);
        // Index 3 is the rear-right wheel, by the order Rodas builds them in.
        fisica.wheelRpm = fisica.wheels[3];
        fisica.cog = Novo("Cog", c, 0f, 0.8f, 0f).transform;
        fisica.posEixoFrente = Novo("EixoFrente", c, 0f, 0.5f, 3f).transform;
        fisica.posEixoTras = Novo("EixoTras", c, 0f, 0.5f, -2f).transform;
        fisica.somMotor = Novo("Motor", c).AddComponent<AudioSource>();
        fisica.smoke = new SmokeDORVENIX { exhaust = Novo("Escape", c).AddComponent<ParticleSystem>() };
        // 0 reverse, 1 neutral, then ten forward gears.
        fisica.gearRatios = new float[] { 5f, 0f, 6f, 5f, 4f, 3.2f, 2.6f, 2.1f, 1.7f, 1.4f, 1.2f, 1f };
        // One entry per gear, all zero.
        fisica.maxSpeedGear = new float[fisica.gearRatios.Length];
        // Gear 2 is the first forward gear, with ratio 6.
        fisica.gear = 2;

        ControlaLuzes luzes = caminhao.AddComponent<ControlaLuzes>();
        luzes.farol = Novo("Farol", c);
        luzes.freio = Novo("LuzFreio", c);
        luzes.re = Novo("LuzRe", c);
        luzes.setaDir = Novo("SetaDir", c);
        luzes.setaEsq = Novo("SetaEsq", c);

        ChangeCamera cameras = caminhao.AddComponent<ChangeCamera>();
        cameras.mCamera = camera;
        // The three mount points are indexed in step with the flag arrays below: 0 is the cab, 1
        // is the chase view (the only one that follows) and 2 is the orbit view.
        cameras.cameraObj = new[] { Novo("Cabine", c, -0.5f, 2.5f, 1.5f), Novo("Perseguicao", c, 0f, 4f, -12f), Novo("Orbita", c, 0f, 3f, 0f) };
        cameras.isFollow = new[] { false, true, false };
        cameras.isOrbit = new[] { false, false, true };
        cameras.mostraMaos = new[] { true, false, false };
        cameras.maos = Novo("Maos", c);
        cameras.maos.AddComponent<Renderer>();
        cameras.motorista = Novo("Motorista", c);
        cameras.cameraRetrovisor = new[] { Novo("RetrovisorEsq", c), Novo("RetrovisorDir", c) };
        cameras.cameraRetroTela = new[] { Novo("TelaEsq", c), Novo("TelaDir", c) };
        cameras.retroFake = new[] { Novo("FakeEsq", c), Novo("FakeDir", c) };
        caminhao.AddComponent<EasySuspension>();

        // The trailer has no parent. With wheels at local z -3 and -5, wheel 3's collider sits at
        // world (1, 0.5, -17).
        GameObject carreta = Novo("Carreta", null, 0f, 0f, -12f);
        Transform t = carreta.transform;
        carreta.AddComponent<Rigidbody>();
        DORVENIX_Trailer reboque = carreta.AddComponent<DORVENIX_Trailer>();
        reboque.wheels = Rodas(t, -3f, -5f, out reboque.rodas);
        reboque.cog = Novo("Cog", t, 0f, 1f, 0f).transform;
        reboque.luzFreios = Novo("LuzFreios", t);
        reboque.luzRe = Novo("LuzRe", t);
        reboque.setaDir = new[] { Novo("SetaDirFrente", t), Novo("SetaDirTras", t) };
        reboque.setaEsq = new[] { Novo("SetaEsqFrente", t), Novo("SetaEsqTras", t) };

        GameObject carro = Novo("Carro", null, 10f, 0f, 0f);
        RearWheelDrive tracao = carro.AddComponent<RearWheelDrive>();
        // The car's visuals are discarded. Its wheel 3 sits at world (11, 0.5, -1.5) because the
        // car is at x 10.
        Rodas(carro.transform, 1.5f, -1.5f, out _);
        tracao.wheelShape = Novo("RodaModelo", null);
        tracao.wheelShape.SetActive(false); // a template, as a prefab outside the scene

        MudaSky ceu = new GameObject("Ceu").AddComponent<MudaSky>();
        ceu.sky = new[] { Novo("Sky0", ceu.transform), Novo("Sky1", ceu.transform), Novo("Sky2", ceu.transform) };
    }

    static GameObject Novo(string nome, Transform pai, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject g = new GameObject(nome);
        // The parent is assigned while the new object is still at the origin, and the local
        // position is set after it, so x, y and z are relative to the parent, or world coordinates
        // when pai is null.
        g.transform.parent = pai;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    // Four wheel colliders, front left, front right, rear left, rear right, and a visual for each.
    static WheelCollider[] Rodas(Transform pai, float frente, float tras, out Transform[] visuais)
    {
        // An x of -1 is the left side and +1 the right.
        float[] x = { -1f, 1f, -1f, 1f }, z = { frente, frente, tras, tras };
        WheelCollider[] rodas = new WheelCollider[4];
        visuais = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // The height of 0.5 equals the radius set on the next line.
            rodas[i] = Novo("Roda" + i, pai, x[i], 0.5f, z[i]).AddComponent<WheelCollider>();
            rodas[i].radius = 0.5f;
            rodas[i].sprungMass = 1500f;
            // Only targetPosition is set, so spring and damper start at zero.
            rodas[i].suspensionSpring = new JointSpring { targetPosition = 0.5f };
            // Each visual starts at the parent's origin, not at its collider.
            visuais[i] = Novo("Visual" + i, pai).transform;
        }
        return rodas;
    }

    // One line of frame words: runs its frames and returns the state after them.
    public static string Roda(string linha)
    {
        // A line with no *N word runs one frame. When several *N words appear, the last one wins.
        int quadros = 1;
        List<KeyCode> teclas = new List<KeyCode>();
        // Empty entries are dropped, so an empty line yields no words and runs one frame with no
        // keys held.
        foreach (string palavra in linha.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            int igual = palavra.IndexOf('=');
            // int.Parse throws if the text after * is not a number. The KeyCode check comes before
            // the message check, so a word that names a key member is always a held key.
            if (palavra.StartsWith("*")) quadros = int.Parse(palavra.Substring(1));
            else if (Enum.IsDefined(typeof(KeyCode), palavra)) teclas.Add(Enum.Parse<KeyCode>(palavra));
            else if (igual < 0) Mensagem(palavra);
            else Define(palavra.Substring(0, igual), palavra.Substring(igual + 1));
        }
        for (int i = 0; i < quadros; i++)
        {
            // The truck is moved before the host frame so the scripts see the new position,
            // velocity and wheel rpm in that same frame. Every frame of a line gets the same key
            // list, so a key counts as pressed only in the line's first frame.
            MoveCaminhao();
            Host.Frame(teclas);
        }
        return Estado();
    }

    // Object.Method or Object.Method(arg), as a UI button sends it.
    static void Mensagem(string palavra)
    {
        // Only the first dot splits. For example, "Caminhao.OlhaLado(1)" gives "OlhaLado(1)", and
        // splitting that on the brackets gives "OlhaLado", "1" and "", so the argument is "1". A
        // word with no brackets passes null.
        string[] alvo = palavra.Split('.', 2);
        string[] metodo = alvo[1].Split('(', ')');
        GameObject.Find(alvo[0]).SendMessage(metodo[0], metodo.Length > 1 ? metodo[1] : null);
    }

    static void Define(string chave, string valor)
    {
        // A value that is not a number becomes 0 for mouse, the axes and speed. The Object.field
        // branch uses the raw string instead.
        float numero = float.TryParse(valor, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : 0f;
        if (chave == "mouse") Host.SetMousePosition(new Vector3(numero, 0f, 0f));
        else if (chave == "Horizontal" || chave == "Vertical") Host.SetAxis(chave, numero);
        else if (chave == "speed") velocidade = numero;
        else
        {
            // Object.field=value: the public field of the object's script, as the Inspector sets it.
            string[] alvo = chave.Split('.', 2);
            // The search covers the object and its children, depth first. The first script that
            // has the field takes the value; if no script has it, nothing changes.
            foreach (MonoBehaviour script in GameObject.Find(alvo[0]).transform.GetComponentsInChildren<MonoBehaviour>())
            {
                FieldInfo campo = script.GetType().GetField(alvo[1]);
                if (campo == null) continue;
                // Convert.ChangeType turns the text into the field's type, so "false" sets a bool
                // and "6" sets an int.
                campo.SetValue(script, Convert.ChangeType(valor, campo.FieldType, CultureInfo.InvariantCulture));
                return;
            }
        }
    }

    // In place of the physics engine: the truck moves at the set speed along its forward axis and its
    // wheels turn to match.
    static void MoveCaminhao()
    {
        Transform c = fisica.transform;
        // Converts km/h to m/s. For example, speed=36 gives 10 m/s, which is 0.2 m per 0.02 s
        // frame.
        float metros = velocidade / 3.6f;
        fisica.GetComponent<Rigidbody>().velocity = c.rotation * new Vector3(0f, 0f, metros);
        c.position = c.position + c.rotation * new Vector3(0f, 0f, metros * Time.deltaTime);
        // The rpm is the speed divided by the wheel's circumference, times 60. With radius 0.5 the
        // circumference is π, so 10 m/s gives about 191 rpm.
        foreach (WheelCollider roda in fisica.wheels) roda.rpm = metros / (2f * MathF.PI * roda.radius) * 60f;
    }

    static string Estado()
    {
        WheelCollider traseira = fisica.wheels[3];
        ControlaLuzes luzes = fisica.GetComponent<ControlaLuzes>();
        DORVENIX_Trailer reboque = GameObject.Find("Carreta").GetComponent<DORVENIX_Trailer>();
        ChangeCamera cameras = fisica.GetComponent<ChangeCamera>();
        GameObject camera = cameras.mCamera;
        CameraSegue segue = camera.GetComponent<CameraSegue>();
        // For a rotation about y alone, 2·atan2(y, w) gives the yaw back in degrees. Euler(0, 60,
        // 0) has y = sin 30° and w = cos 30°, which gives 60.
        Quaternion olhar = camera.transform.localRotation;
        WheelCollider[] rodasCarro = GameObject.Find("Carro").transform.GetComponentsInChildren<WheelCollider>();
        GameObject[] ceus = GameObject.Find("Ceu").GetComponent<MudaSky>().sky;
        string[] linhas =
        {
            $"Caminhao gear={fisica.gear} speed={N(fisica.speed)} myRpm={N(fisica.myRpm)} currentTorque={N(fisica.currentTorque)}"
                + $" steer={N(fisica.wheels[0].steerAngle)} motor={N(traseira.motorTorque)} brake={N(traseira.brakeTorque)}"
                + $" volume={N(fisica.somMotor.volume)} pitch={N(fisica.somMotor.pitch)} exhaust={N(fisica.smoke.exhaust.emissionRate)}"
                + $" maxTorque={N(fisica.maxTorque)} pos={P(fisica.transform.position)} roda={P(fisica.rodas[3].position)}"
                + $" spring={N(traseira.suspensionSpring.spring)} damper={N(traseira.suspensionSpring.damper)}",
            $"Luzes farol={On(luzes.farol)} freio={On(luzes.freio)} re={On(luzes.re)} setaDir={On(luzes.setaDir)} setaEsq={On(luzes.setaEsq)}",
            $"Carreta freio={On(reboque.luzFreios)} brake={N(reboque.wheels[3].brakeTorque)} roda={P(reboque.rodas[3].position)}",
            $"Camera index={cameras.camAtual} parent={(camera.transform.parent ? camera.transform.parent.gameObject.name : "none")}"
                + $" pos={P(camera.transform.position)} orbit={On(camera.GetComponent<bl_CameraOrbit>().enabled)}"
                + $" effects={On(camera.GetComponent<Tonemapping>().enabled && camera.GetComponent<ColorCorrectionCurves>().enabled)}"
                + $" far={N(camera.GetComponent<Camera>().farClipPlane)} maos={On(cameras.maos.GetComponent<Renderer>().enabled)}"
                + $" motorista={On(cameras.motorista)} segue={On(segue.segue)} distancia={N(segue.distancia)}"
                + $" olhaLado={On(segue.temOlhaLado)} olhar={N(2f * MathF.Atan2(olhar.y, olhar.w) * 180f / MathF.PI)}",
            $"Retrovisores cameraEsq={On(cameras.cameraRetrovisor[0])} cameraDir={On(cameras.cameraRetrovisor[1])}"
                + $" telaEsq={On(cameras.cameraRetroTela[0])} telaDir={On(cameras.cameraRetroTela[1])}"
                + $" fakeEsq={On(cameras.retroFake[0])} fakeDir={On(cameras.retroFake[1])}",
            $"Ceu on={string.Join(",", Enumerable.Range(0, ceus.Length).Where(i => ceus[i].activeSelf))}",
            $"Carro steer={N(rodasCarro[0].steerAngle)} motor={N(rodasCarro[3].motorTorque)}"
                + $" forma={P(rodasCarro[3].transform.GetChild(0).position)}",
        };
        // The blank line after each snapshot separates the output of one input line from the next.
        return string.Join("\n", linhas) + "\n\n";
    }

    static string On(GameObject g) => On(g.activeSelf);
    static string On(bool ligado) => ligado ? "on" : "off";
    /// <summary>
    /// Adding 0.0 turns a negative zero into 0, so -0.001 prints as "0" rather than "-0". The
    /// invariant culture keeps a dot as the decimal mark.
    /// </summary>
    static string N(float f) => (Math.Round(f, 2) + 0.0).ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// Commas without spaces keep a point as one space-separated token.
    /// </summary>
    static string P(Vector3 v) => N(v.x) + "," + N(v.y) + "," + N(v.z);
}
