// Stand-in for the .NET Framework's installutil, the host that runs an installer's custom action.
// Mono's own installutil passes no context parameters to the installer (its Context stays null) and
// refuses /KEY=VALUE arguments, so it cannot run PelroVel_onSetupMaint. This host does what the
// setup does: it creates each [RunInstaller(true)] Installer of the assembly, gives it a Context with
// the command line's /KEY=VALUE parameters, and calls Install then Commit, or Uninstall with /u.
//   mono InstallUtil.exe [/u] [/KEY=VALUE ...] <assembly>
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

namespace InstallUtil
{
    public static class Program
    {
        public static int Main(string[] p_args)
        {
            bool uninstall = false;
            string assembly = null;
            InstallContext context = new InstallContext();
            foreach (string arg in p_args)
            {
                int eq = arg.IndexOf('=');
                if (arg == "/u" || arg == "/uninstall")
                    uninstall = true;
                else if ((arg.StartsWith("/") || arg.StartsWith("-")) && eq > 1)
                    context.Parameters[arg.Substring(1, eq - 1)] = arg.Substring(eq + 1);
                else
                    assembly = arg;
            }
            if (assembly == null)
            {
                Console.Error.WriteLine("usage: InstallUtil.exe [/u] [/KEY=VALUE ...] <assembly>");
                return 2;
            }

            foreach (Type type in Assembly.LoadFrom(assembly).GetTypes())
            {
                RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (!type.IsSubclassOf(typeof(Installer)) || run == null || !run.RunInstaller)
                    continue;

                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = context;
                IDictionary state = new Hashtable();
                try
                {
                    if (uninstall)
                        installer.Uninstall(state);
                    else
                    {
                        installer.Install(state);
                        installer.Commit(state);
                    }
                    Console.WriteLine((uninstall ? "Uninstalled: " : "Installed: ") + type.FullName);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(type.FullName + ": " + e);
                    if (!uninstall)
                        installer.Rollback(state);
                    return 1;
                }
            }
            return 0;
        }
    }
}
