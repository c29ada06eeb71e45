/*
 * Keeps named groups of MLighting_Flashlight lights and a dictionary of program components keyed
 * by id, and links programs to groups. Groups are built in the editor. Reset adds an empty group
 * for each distinct first word of a light's object name. The findElementsByName context menu also
 * puts each light into its group's elements array, at the index given by the second word. At run
 * time a caller first creates a program with a CreateProgram_ method, which adds the component to
 * this game object. It then binds the program to a group with Program_SetToGroup, which hands over
 * the group's lights, stops the group's previous program and can play the new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MLighting : DockStation.Module
{
    //структура группы освщения
    [Serializable]
    public class LightingGroup
    {
        [ContextMenuItem("Find Elements Of Groups", "findElementsByName")]
        public string groupName;                //Имя группы
        /// <summary>
        /// Indexed by the number in each light's name, so slots stay null where numbers are
        /// skipped; e.g. lights "Ring 0" and "Ring 2" give a length-3 array with index 1 null.
        /// </summary>
        public MLighting_Flashlight[] elements; //Элементы группы
        /// <summary>
        /// Null until Program_SetToGroup first binds a program; that method stops the old value
        /// before replacing it.
        /// </summary>
        public MLighting_Program currentProgram;//Текущая программа, присвоенная группе

        /// <summary>
        /// Leaves elements empty rather than null, so code that loops over a group's lights works
        /// before any are found.
        /// </summary>
        public LightingGroup()
        {
            groupName = null;
            elements = new MLighting_Flashlight[0];
        }

        public LightingGroup(string name)
        {
            groupName = name;
            elements = new MLighting_Flashlight[0];
        }
    }

    /// <summary>
    /// Grown one slot at a time with Array.Resize by Reset and findElementsByName; GetLightingGroup
    /// scans it in order, so with a duplicate name only the first group is found.
    /// </summary>
    [ContextMenuItem("Find Elements Of Groups", "findElementsByName")]
    public LightingGroup[] lightingGroup;                                                               //Группы осветителей
    /// <summary>
    /// Filled only at run time through TryAddProgramComponent; ids are unique here and leave only
    /// through ReleaseProgram.
    /// </summary>
    private Dictionary<string, MLighting_Program> dPrograms = new Dictionary<string, MLighting_Program>(); //Список добавленных программ

    /// <summary>
    /// Собрать группу по имени
    /// </summary>
    private void findElementsByName()
    {
        // Diagnostic output: the number of objects tagged with this class name, then the counts of
        // MLighting_Flashlight and MLighting_Flashlight_Image components in the scene.
        print(GetType().Name + ": " + GameObject.FindGameObjectsWithTag(GetType().Name).Length);
        print(GetType().Name + ": " + FindObjectsOfType<MLighting_Flashlight>().Length);
        print(GetType().Name + ": " + FindObjectsOfType<MLighting_Flashlight_Image>().Length);

        // Maps a group name to its index in lightingGroup, so each name is searched for or created
        // only once even when many lights share it.
        Dictionary<string, int> d = new Dictionary<string, int>();

        foreach (var p in FindObjectsOfType<MLighting_Flashlight>())
        {
            // Names are read as "<group> <index>", e.g. "Ring 3" puts the light in group "Ring" at
            // elements[3]; words after the index are ignored.
            string[] s = p.name.Split(' ');

            if (d.ContainsKey(s[0]) == false)
            {
                // Look for an existing group with this name; h stays -1 if there is none.
                int h = -1;
                for (int i = 0; i < lightingGroup.Length; i++)
                {
                    if (lightingGroup[i].groupName == s[0])
                    {
                        h = i;
                        break;
                    }
                }
                // No such group yet: append a new one at the end and use its index.
                if (h == -1)
                {
                    Array.Resize(ref lightingGroup, lightingGroup.Length + 1);
                    h = lightingGroup.Length - 1;
                    lightingGroup[h] = new LightingGroup(s[0]);
                }
                d.Add(s[0], h);
            }

            // A name with no second word, or one that is not an integer, throws here and ends the
            // search for all remaining lights.
            int ii = int.Parse(s[1]);

            // Grows elements only as far as this index needs, keeping existing entries; e.g.
            // length 2 and index 4 resize it to 5. A later light with the same name overwrites the
            // slot.
            if (lightingGroup[d[s[0]]].elements.Length < ii + 1)
                Array.Resize(ref lightingGroup[d[s[0]]].elements, ii + 1);
            lightingGroup[d[s[0]]].elements[ii] = p;

            Debug.Log(string.Format("Module {0}: Element \"{1}\" attached", GetType().Name, p.name));
        }

        Debug.Log(string.Format("Module {0}: Find Elements Of Groups ended!", GetType().Name));
    }

    /// <summary>
    /// Установить параметры
    /// </summary>
    private void Reset()
    {
        // The null check lets this editor callback run on a fresh component before the array
        // exists.
        if (lightingGroup == null) lightingGroup = new LightingGroup[0];
        // Adds one group per new first word of a light's name, without filling elements; existing
        // groups keep their lights and programs.
        foreach (var p in FindObjectsOfType<MLighting_Flashlight>())
        {
            string[] s = p.name.Split(' ');

            bool b = false;
            foreach (var g in lightingGroup)
            {
                if (g.groupName == s[0])
                {
                    b = true;
                    break;
                }
            }

            if (b == false)
            {
                Array.Resize(ref lightingGroup, lightingGroup.Length + 1);
                lightingGroup[lightingGroup.Length - 1] = new LightingGroup(s[0]);
            }
        }
    }

    /// <summary>
    /// Получить группу по имени
    /// </summary>
    /// <returns>Группа найдена</returns>
    /// <param name="groupName">Имя группы</param>
    private LightingGroup GetLightingGroup(string groupName)
    {
        // Linear scan that returns the first match, or null when no group has this name;
        // Program_SetToGroup reports null as an error.
        foreach (var l in lightingGroup)
        {
            if (l.groupName == groupName)
                return l;
        }

        return null;
    }

    //================================================ МЕТОДЫ =====================================================================
    /// <summary>
    /// Инициализация компонентов
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    protected override bool Initialization()
    {
        bool b = true;

        b &= base.Initialization(); return b;
    }

    /// <summary>
    /// Старт (Fixed)
    /// </summary>
    public override void LaunchModule()
    {

    }

    //СОЗДАНИЕ-ПЕРЕКЛЮЧЕНИЕ ПРОГРАММ=============================
    /// <summary>
    /// Создать программу в виде компонента MLighting_Program и добавить в библиотеку
    /// </summary>
    /// <param name="id">Имя</param>
    /// <typeparam name="T">Компонент-программа</typeparam>
    private bool TryAddProgramComponent<T>(string id) where T : MLighting_Program
    {
        // A duplicate id is refused with an error and no component is added, so the calling
        // CreateProgram_ method configures nothing.
        if (dPrograms.ContainsKey(id))
        {
            Debug.LogErrorFormat("Module {0}: Program with id \"{1}\" alredy exist!", GetType().Name, id);
        }
        else
        {
            // Each program is its own component on this game object, so several programs of one
            // type can exist under different ids.
            dPrograms.Add(id, gameObject.AddComponent<T>());
            return true;
        }

        return false;
    }

    //Выбор программ------------------
    /// <summary>
    /// Программа 'Случайный порядок загорания']'
    /// </summary>
    /// <param name="id">Имя</param>
    /// <param name="interval">Интервал между загоранием светильников</param>
    /// <param name="lightLife">Длительность жизни светильника</param>
    public void CreateProgram_Random(string id, DockStation.MinMax<float> interval, DockStation.MinMax<float> lightLife)
    {
        // CreateProgram runs only for a newly added component; if the id is taken, the existing
        // program keeps its old settings.
        if (TryAddProgramComponent<MLighting_PRandom>(id))
        {
            ((MLighting_PRandom)dPrograms[id]).CreateProgram(interval, lightLife);
        }
    }
    /// <summary>
    /// Программа '2 цвета по кругу'
    /// </summary>
    /// <param name="id">Имя</param>
    /// <param name="interval">Интервал между загоранием светильников</param>
    /// <param name="lightLife">Длительность жизни светильника</param>
    public void CreateProgram_2Col_ToCycle(string id, float interval, float lightLife)
    {
        if (TryAddProgramComponent<MLighting_P2Col_ToCycle>(id))
        {
            ((MLighting_P2Col_ToCycle)dPrograms[id]).CreateProgram(interval, lightLife);
        }
    }
    public void CreateProgram_2Col_DownUp(string id, float interval, float lightLife, MLighting_P2Col_DownUp.Direction direction)
    {
        if (TryAddProgramComponent<MLighting_P2Col_DownUp>(id))
        {
            ((MLighting_P2Col_DownUp)dPrograms[id]).CreateProgram(interval, lightLife, direction);
        }
    }
    /// <summary>
    /// Программа 'пульсация всех светильников'
    /// </summary>
    public void CreateProgram_Pulse_All(string id, float interval, float lightLife)
    {
        if (TryAddProgramComponent<MLighting_Pulse_All>(id))
        {
            ((MLighting_Pulse_All)dPrograms[id]).CreateProgram(interval, lightLife);
        }
    }
    /// <summary>
    /// Программа '2 цвета шаг за шагом'
    /// </summary>
    public void CreateProgram_2Col_StepFlash(string id, float interval, float lightLife)
    {
        if (TryAddProgramComponent<MLighting_P2Col_StepFlash>(id))
        {
            ((MLighting_P2Col_StepFlash)dPrograms[id]).CreateProgram(interval, lightLife);
        }
    }
    /// <summary>
    /// Программа 'Горят все светильники'
    /// </summary>
    public void CreateProgram_LightOn(string id)
    {
        // No CreateProgram call follows for this type; adding the component is the only step.
        TryAddProgramComponent<MLighting_PLightOn>(id);
    }

    /// <summary>
    /// Удалить программу
    /// </summary>
    /// <param name="id">Имя</param>
    public void ReleaseProgram(string id)
    {
        // An unknown id only logs an error.
        if (dPrograms.ContainsKey(id) == false)
        {
            Debug.LogErrorFormat("Module {0}: Program with id \"{1}\" is not exist!", GetType().Name, id);
        }
        else
        {
            // Close runs while the component still exists. Destroy completes at the end of the
            // frame, but the id is removed at once, so it can be reused immediately.
            dPrograms[id].Close();
            Destroy(dPrograms[id]);
            dPrograms.Remove(id);
        }
    }

    /// <summary>
    /// Установить программу и список светильников в группу
    /// </summary>
    /// <param name="groupName">Имя группы</param>
    /// <param name="programID">Имя программы</param>
    /// <param name="autoPlay">Запускать автоматом или поставить на паузу</param>
    public void Program_SetToGroup(string groupName, string programID, bool autoPlay = true)
    {
        if (dPrograms.ContainsKey(programID) == false)
        {
            Debug.LogErrorFormat("Module {0}: Program with id \"{1}\" is not exist!", GetType().Name, programID);
        }
        else
        {
            LightingGroup group = GetLightingGroup(groupName);
            if (group != null)
            {
                // SetLights first runs ReSet on the program, which resets its previous lights and
                // speed, and then stores this group's elements array itself as the program's list.
                MLighting_Program program = dPrograms[programID];

                //Добавляем в программу светильники из группы
                program.SetLights(group.elements);

                // The old program is only stopped, not reset, so the lights keep their current
                // state; binding a program that another group uses moves it to this group's
                // lights.
                if (group.currentProgram != null) group.currentProgram.Stop();       //Останавливаем текущую работу (если таковая имеется)

                group.currentProgram = program;                                 //Назначаем новую программу

                // With autoPlay false the program stays stopped until Program_Play is called with
                // its id.
                if (autoPlay) program.Play();
            }
            else
            {
                Debug.LogErrorFormat("Module {0}: Lighting Group with name \"{1}\" is not exist!", GetType().Name, groupName);
            }
        }
    }

    /// <summary>
    /// Запустить загорание
    /// </summary>
    /// <param name="programID">Имя программы</param>
    public void Program_Play(string programID)
    {
        // An unknown id throws KeyNotFoundException here, unlike the methods above, which log an
        // error.
        dPrograms[programID].Play();
    }
    /// <summary>
    /// Приостановить программу, оставив огонь как есть
    /// </summary>
    public void Program_Stop(string programID)
    {
        dPrograms[programID].Stop();
    }
    public void Program_Restart(string programID)
    {

    }

}
