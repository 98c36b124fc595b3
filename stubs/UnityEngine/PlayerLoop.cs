// Stand-in for Unity's player loop (stand-in only API): Frame runs one frame of messages, physics steps, coroutines, tweens and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static HashSet<long> triggerPairs = new HashSet<long>();
        static float fixedAccumulator;

        /// <summary>
        /// One frame of dt real seconds: pending Starts, FixedUpdate steps of Time.fixedDeltaTime for the scaled time (each followed by
        /// the trigger pass), Starts of behaviours enabled meanwhile, Update, coroutines, DG.Tweening.TweenRunner.Update, end-of-frame
        /// coroutines, then the destroys.
        /// </summary>
        public static void Frame(float dt)
        {
            Time.frameCount++;
            float frameDelta = dt * Time.timeScale;
            Time.deltaTime = frameDelta;
            Time.time += frameDelta;
            Input.BeginFrame();
            RunStarts();
            fixedAccumulator += frameDelta;
            // No cap on steps per frame here; Unity limits the simulated time of one frame by
            // Time.maximumDeltaTime.
            while (Time.timeScale > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast(m => m.FixedUpdate);
                TriggerPass();
            }
            Time.deltaTime = frameDelta;
            RunStarts();
            // Unity also calls LateUpdate after Update and the coroutines; this stub has no
            // LateUpdate pass.
            Broadcast(m => m.Update);
            RunCoroutines(false);
            try { DG.Tweening.TweenRunner.Update(Time.deltaTime); }
            catch (Exception e) { Debug.LogException(e); }
            RunCoroutines(true);
            // Destroys run after end-of-frame coroutines here; Unity destroys before rendering, so
            // in Unity those coroutines would no longer see the objects.
            ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Calls OnGUI on every active, enabled behaviour and returns the GUILayout labels they drew.</summary>
        public static List<string> RunGUI()
        {
            GUILayout.labels.Clear();
            Broadcast(m => m.OnGUI, false);
            return new List<string>(GUILayout.labels);
        }

        /// <summary>Sends OnApplicationQuit to every behaviour that has woken.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken) Messages.Invoke(mb, Messages.Of(mb).OnApplicationQuit, null);
        }

        /// <summary>Unloads the scene (OnDisable, OnDestroy, every object destroyed) and clears all stand-in state.</summary>
        public static void Reset()
        {
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
                if (mb.isOn) { mb.isOn = false; Messages.Invoke(mb, Messages.Of(mb).OnDisable, null); }
            foreach (MonoBehaviour mb in all)
                if (mb.awoken) Messages.Invoke(mb, Messages.Of(mb).OnDestroy, null);
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            triggerPairs.Clear();
            fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            GUILayout.labels.Clear();
            Debug.Logged.Clear();
            DG.Tweening.TweenRunner.Clear();
            DarkTonic.MasterAudio.MasterAudio.ResetForTest();
            UnityEngine.Advertisements.Advertisement.ResetForTest();
            Billing.BillingService.ResetForTest();
        }

        // ---- registry and activation ----

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            else if (c is Collider2D) colliders.Add((Collider2D)c);
        }

        /// <summary>Brings every behaviour in root's hierarchy up to date with its active/enabled state (Awake, OnEnable, OnDisable).</summary>
        internal static void RefreshActivation(GameObject root)
        {
            var list = new List<GameObject>();
            Subtree(root, list);
            foreach (GameObject g in list)
            {
                if (g.destroyed) continue;
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour) UpdateState((MonoBehaviour)c);
            }
        }

        static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children) Subtree(child.gameObject, list);
        }

        internal static void UpdateState(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            Messages msg = Messages.Of(mb);
            bool active = mb.go.activeInHierarchy;
            if (!active) StopCoroutines(mb);
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Messages.Invoke(mb, msg.Awake, null);
                if (mb.destroyed) return;
                active = mb.go.activeInHierarchy;
            }
            bool on = active && mb.enabled;
            if (on && !mb.isOn)
            {
                mb.isOn = true;
                Messages.Invoke(mb, msg.OnEnable, null);
                if (!mb.started && !mb.startQueued)
                {
                    mb.startQueued = true;
                    pendingStart.Add(mb);
                }
            }
            else if (!on && mb.isOn)
            {
                mb.isOn = false;
                Messages.Invoke(mb, msg.OnDisable, null);
            }
        }

        static void RunStarts()
        {
            MonoBehaviour[] list = pendingStart.ToArray();
            pendingStart.Clear();
            foreach (MonoBehaviour mb in list)
            {
                mb.startQueued = false;
                if (mb.destroyed || mb.started || !mb.isOn) continue;   // a disabled one is queued again when it is enabled
                mb.started = true;
                var routine = Messages.Invoke(mb, Messages.Of(mb).Start, null) as IEnumerator;
                if (routine != null && mb.go.activeInHierarchy) StartCoroutine(mb, routine);
            }
        }

        static void Broadcast(Func<Messages, MethodInfo> message, bool needStarted = true)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.isOn || (needStarted && !mb.started)) continue;
                MethodInfo m = message(Messages.Of(mb));
                if (m != null) Messages.Invoke(mb, m, null);
            }
        }

        // ---- triggers ----

        static void TriggerPass()
        {
            var now = new HashSet<long>();
            var enters = new List<Collider2D>();
            Collider2D[] all = colliders.ToArray();
            foreach (Collider2D a in all)
            {
                if (!a.isTrigger || a.destroyed || !a.enabled || !a.gameObject.activeInHierarchy) continue;
                a.UpdateShape();
                foreach (Collider2D b in all)
                {
                    // a pair of two triggers is handled once, from the one with the smaller id
                    if (b == a || b.destroyed || !b.enabled || a.go == b.go || (b.isTrigger && b.id < a.id)) continue;
                    b.UpdateShape();
                    if (a.max.x < b.min.x || a.min.x > b.max.x || a.max.y < b.min.y || a.min.y > b.max.y) continue;
                    if (!b.gameObject.activeInHierarchy || !Physics2D.Overlap(a, b) || !(HasBody(a) || HasBody(b))) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    if (now.Add(key) && !triggerPairs.Contains(key))
                    {
                        enters.Add(a);
                        enters.Add(b);
                    }
                }
            }
            triggerPairs = now;
            for (int i = 0; i < enters.Count; i += 2)
            {
                // Only OnTriggerEnter2D is sent; Unity also sends OnTriggerStay2D and
                // OnTriggerExit2D.
                SendTrigger(enters[i].go, enters[i + 1]);
                SendTrigger(enters[i + 1].go, enters[i]);
            }
        }

        static bool HasBody(Collider2D c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<Rigidbody2D>() != null) return true;
            return false;
        }

        // Like Unity, trigger messages also reach disabled behaviours.
        static void SendTrigger(GameObject go, Collider2D other)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                MethodInfo m = Messages.Of(mb).OnTriggerEnter2D;
                if (m != null) Messages.Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { other } : null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner) co.done = true;
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds)
                {
                    co.wait = Coroutine.Wait.Seconds;
                    co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                }
                else co.wait = y is WaitForEndOfFrame ? Coroutine.Wait.EndOfFrame : Coroutine.Wait.NextFrame;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                bool due = endOfFrame
                    ? co.wait == Coroutine.Wait.EndOfFrame
                    : co.yieldFrame < Time.frameCount &&
                      (co.wait == Coroutine.Wait.NextFrame || (co.wait == Coroutine.Wait.Seconds && Time.time >= co.resumeAt));
                if (due) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            bool any = false;
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list)
                    if (!o.destroyed) { DestroyNow(o); any = true; }
            }
            if (!any) return;
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
        }

        static void DestroyNow(Object o)
        {
            var go = o as GameObject;
            if (go != null)
            {
                var list = new List<GameObject>();
                Subtree(go, list);
                var dying = new List<MonoBehaviour>();
                foreach (GameObject g in list)
                    foreach (Component c in g.components)
                        if (c is MonoBehaviour) dying.Add((MonoBehaviour)c);
                foreach (MonoBehaviour mb in dying) EndBehaviour(mb);
                go.transform.Detach();
                foreach (GameObject g in list)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
                return;
            }
            var comp = (Component)o;
            if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            if (comp is MonoBehaviour) EndBehaviour((MonoBehaviour)comp);
            comp.go.components.Remove(comp);
            comp.destroyed = true;
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            if (mb.isOn) { mb.isOn = false; Messages.Invoke(mb, Messages.Of(mb).OnDisable, null); }
            if (mb.awoken) Messages.Invoke(mb, Messages.Of(mb).OnDestroy, null);
        }
    }
}
