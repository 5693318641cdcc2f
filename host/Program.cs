// The host: does the engine's part for the game's scripts. It builds the scenes, runs the frames in
// real time and takes one tap a line from standard input, printing the screen after each line.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private static readonly Stopwatch Clock = Stopwatch.StartNew();
    private static double lastFrame;

    public static void Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
        Directory.CreateDirectory(Application.persistentDataPath);
        Scenes.Register();
        SceneManager.LoadScene("Loading");
        Frame();
        PrintScreen();

        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                string result = Tap(line);
                if (result != null) Console.WriteLine(result);
            }
            catch (Exception e)
            {
                Console.WriteLine("? " + (e.InnerException ?? e).Message);
            }
            Frame();
            PrintScreen();
        }
    }

    private static void Frame()
    {
        double now = Clock.Elapsed.TotalSeconds;
        Engine.Frame((float)(now - lastFrame));
        lastFrame = now;
    }

    /// <summary>
    /// One typed line: "wait SECONDS" runs frames; "Object.Member args" calls a public method of a
    /// component on the object so named (type arguments first for a generic one), or sets a public
    /// field or property, or with no argument reads it. Returns what is to be printed, if anything.
    /// </summary>
    public static string Tap(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        if (words[0] == "wait")
        {
            double end = Clock.Elapsed.TotalSeconds + double.Parse(words[1], CultureInfo.InvariantCulture);
            while (Clock.Elapsed.TotalSeconds < end)
            {
                Thread.Sleep(16);
                Frame();
            }
            return null;
        }

        string[] target = words[0].Split('.', 2);
        string[] args = words.Skip(1).ToArray();
        foreach (Component component in Find(target[0]).GetComponents<Component>())
        {
            Type type = component.GetType();
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == target[1]))
            {
                int generic = method.IsGenericMethodDefinition ? method.GetGenericArguments().Length : 0;
                ParameterInfo[] parameters = method.GetParameters();
                int count = args.Length - generic;
                if (count < parameters.Count(p => !p.IsOptional) || count > parameters.Length) continue;

                MethodInfo call = generic > 0 ? method.MakeGenericMethod(args.Take(generic).Select(Engine.FindType).ToArray()) : method;
                object[] values = parameters.Select((p, i) => i < count ? Convert(args[generic + i], p.ParameterType) : p.DefaultValue).ToArray();
                object result = call.Invoke(component, values);
                return call.ReturnType == typeof(void) ? null : "= " + result;
            }

            FieldInfo field = type.GetField(target[1]);
            PropertyInfo property = type.GetProperty(target[1]);
            if (field == null && property == null) continue;
            if (args.Length == 0) return "= " + (field != null ? field.GetValue(component) : property.GetValue(component));
            if (field != null)
                field.SetValue(component, Convert(args[0], field.FieldType));
            else
                property.SetValue(component, Convert(args[0], property.PropertyType));
            return null;
        }
        throw new ArgumentException("No member " + target[1] + " on " + target[0]);
    }

    /// <summary>The object so named, an active one first.</summary>
    public static GameObject Find(string name) =>
        Engine.Objects.Where(o => o.name == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault()
        ?? throw new ArgumentException("No object " + name);

    private static object Convert(string text, Type type) =>
        type == typeof(Type) ? Engine.FindType(text)
        : type.IsEnum ? Enum.Parse(type, text)
        : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

    /// <summary>
    /// Each open Panel by name, each active Text with its text and colour, Image colours, Button
    /// interactability, InputField text.
    /// </summary>
    private static void PrintScreen()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name);
        foreach (GameObject gameObject in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            if (gameObject.GetComponent<Panel>()) Console.WriteLine($"{gameObject.name}: panel");
            foreach (Graphic graphic in gameObject.GetComponents<Graphic>())
            {
                Console.WriteLine($"{gameObject.name}: {(graphic is Text text ? "\"" + text.text + "\"" : "image")} {graphic.color}");
            }
            foreach (Button button in gameObject.GetComponents<Button>())
            {
                Console.WriteLine($"{gameObject.name}: button {(button.interactable ? "enabled" : "disabled")}");
            }
            foreach (InputField field in gameObject.GetComponents<InputField>())
            {
                Console.WriteLine($"{gameObject.name}: field \"{field.text}\"");
            }
        }
    }
}
