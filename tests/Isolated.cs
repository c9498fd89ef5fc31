// Runs a test body in a fresh load of the engine stand-in, the game and the host, so each test starts a
// new program: its own statics, its own scene, its own persistent data folder. The config server stand-in
// is served from stubs/config-server for the whole test run.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;

public static class Isolated
{
    static readonly string Bin = AppContext.BaseDirectory;
    public static readonly string Repo = FindRepo();

    static Isolated()
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:18765/");
        try { listener.Start(); } catch (HttpListenerException) { return; }
        new Thread(() =>
        {
            while (true)
            {
                var ctx = listener.GetContext();
                var file = Path.Combine(Repo, "stubs/config-server", ctx.Request.Url.AbsolutePath.TrimStart('/'));
                var body = File.Exists(file) ? File.ReadAllBytes(file) : null;
                ctx.Response.StatusCode = body == null ? 404 : 200;
                if (body != null) ctx.Response.OutputStream.Write(body);
                ctx.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    static string FindRepo()
    {
        var dir = new DirectoryInfo(Bin);
        while (!File.Exists(Path.Combine(dir.FullName, "Game.sln"))) dir = dir.Parent;
        return dir.FullName;
    }

    public static string NewDataFolder() => Directory.CreateTempSubdirectory("game-test-").FullName;

    /// <summary>Runs a body that captures nothing in a new program whose persistent data lives in dataFolder.</summary>
    public static void Run(Action body, string dataFolder = null)
    {
        var alc = new Context();
        try
        {
            var engine = alc.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
            engine.GetType("UnityEngine.Application").GetProperty("persistentDataPath").SetValue(null, dataFolder ?? NewDataFolder());
            var tests = alc.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location);
            var method = tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
            var target = method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType, true);
            try { method.Invoke(target, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
        finally { alc.Unload(); }
    }

    sealed class Context : AssemblyLoadContext
    {
        public Context() : base(isCollectible: true) { }

        protected override Assembly Load(AssemblyName name)
        {
            var path = Path.Combine(Bin, name.Name + ".dll");
            return File.Exists(path) && !name.Name.StartsWith("xunit") && !name.Name.StartsWith("Microsoft.") ? LoadFromAssemblyPath(path) : null;
        }
    }
}
