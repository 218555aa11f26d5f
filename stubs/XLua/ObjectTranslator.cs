// Stand-in for XLua's ObjectTranslator (written from its callers in src/): converts values between Lua (MoonSharp) and C#.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using XLua.LuaDLL;

namespace XLua
{
    /// <summary>
    /// Converts values between C# and a MoonSharp script rather than a native Lua state, so every
    /// IntPtr L the public methods take is ignored, and their stack is the list on top of mFrames.
    /// CallWrap pushes a fresh list for one wrapped call and pops it afterwards; values the wrap
    /// pushes are appended to that list, and the last count of them become the call's results. Lua
    /// sees C# objects and classes through CsDescriptor, which routes every index, assignment, call
    /// and metamethod back to the translator. For a type, the translator first runs any loader
    /// given to DelayWrapLoader, whose registrations arrive through BeginRegister, and falls back
    /// to reflection when no wrap results. CS is a table of namespaces that resolves full type
    /// names lazily across the loaded assemblies.
    /// </summary>
    public class ObjectTranslatorPool
    {
        private readonly Dictionary<IntPtr, ObjectTranslator> mTranslators = new Dictionary<IntPtr, ObjectTranslator>();

        public static ObjectTranslatorPool Instance { get; } = new ObjectTranslatorPool();

        public ObjectTranslator Find(IntPtr L)
        {
            lock (mTranslators)
            {
                return mTranslators[L];
            }
        }

        internal void Set(IntPtr L, ObjectTranslator translator)
        {
            lock (mTranslators)
            {
                if (translator == null)
                {
                    mTranslators.Remove(L);
                }
                else
                {
                    mTranslators[L] = translator;
                }
            }
        }

        internal ObjectTranslator[] All()
        {
            lock (mTranslators)
            {
                return mTranslators.Values.ToArray();
            }
        }
    }

    public class ObjectTranslator
    {
        private static readonly HashSet<Module> sInitializedModules = new HashSet<Module>();
        private static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

        internal readonly Script Script;
        internal readonly IntPtr L;
        internal readonly LuaEnv Env;
        private readonly Stack<List<DynValue>> mFrames = new Stack<List<DynValue>>();
        private readonly Dictionary<Type, Action<IntPtr>> mLoaders = new Dictionary<Type, Action<IntPtr>>();
        private readonly Dictionary<Type, TypeWrap> mWraps = new Dictionary<Type, TypeWrap>();
        private readonly Dictionary<Type, DynValue> mClasses = new Dictionary<Type, DynValue>();
        private readonly Dictionary<object, DynValue> mCallbacks = new Dictionary<object, DynValue>();
        private readonly Dictionary<string, object> mMembers = new Dictionary<string, object>();
        private readonly Dictionary<Tuple<object, Type>, Delegate> mDelegates = new Dictionary<Tuple<object, Type>, Delegate>();
        private readonly Dictionary<Delegate, DynValue> mDelegateSources = new Dictionary<Delegate, DynValue>();
        private readonly ConditionalWeakTable<object, DynValue> mObjects = new ConditionalWeakTable<object, DynValue>();
        private readonly CsDescriptor mObjectDescriptor;
        private readonly DynValue mIndexFn;
        private readonly DynValue mNewIndexFn;

        internal TypeWrap Registering;
        internal bool RegisteringClass;

        internal ObjectTranslator(Script script, IntPtr L, LuaEnv env)
        {
            Script = script;
            Env = env;
            this.L = L;
            mObjectDescriptor = new CsDescriptor(this, null);
            mFrames.Push(new List<DynValue>());
            mIndexFn = script.DoString("return function(t, k) return t[k] end");
            mNewIndexFn = script.DoString("return function(t, k, v) t[k] = v end");
            script.Globals["CS"] = _namespace("");
            // typeof(CS.Ns.Type) gives the class, which converts to System.Type; pcall accepts callable values (classes,
            // delegates), not only functions, as Lua's does.
            script.DoString("typeof = function(c) return c end; local rawpcall = pcall; "
                + "pcall = function(f, ...) if type(f) ~= 'userdata' then return rawpcall(f, ...) end local a = {...}; local n = #a; "
                + "return rawpcall(function() if n == 0 then return f() end return f(table.unpack(a, 1, n)) end) end", null, "xlua");
        }

        public void DelayWrapLoader(Type type, Action<IntPtr> loader)
        {
            mLoaders[type] = loader;
            mWraps.Remove(type);
        }

        internal List<DynValue> Stack
        {
            get { return mFrames.Peek(); }
        }

        internal DynValue At(int index)
        {
            List<DynValue> stack = Stack;
            int i = index > 0 ? index - 1 : stack.Count + index;
            return i >= 0 && i < stack.Count ? stack[i] : null;
        }

        internal DynValue CallWrap(lua_CSFunction function, IList<DynValue> args)
        {
            List<DynValue> stack = new List<DynValue>(args);
            mFrames.Push(stack);
            try
            {
                int count = function(L);
                if (count == 0)
                {
                    return DynValue.Void;
                }
                return count == 1 ? stack[stack.Count - 1] : DynValue.NewTuple(stack.GetRange(stack.Count - count, count).ToArray());
            }
            finally
            {
                mFrames.Pop();
            }
        }

        /// <summary>
        /// Unlike XLua, which reads the native stack of L, this reads the current frame list
        /// through At. A positive index counts from 1 at the bottom and a negative one from the
        /// top, so -1 on three values gives the third. An index outside the list gives null instead
        /// of a Lua error.
        /// </summary>
        public object FastGetCSObj(IntPtr L, int index)
        {
            DynValue v = At(index);
            return v != null && v.Type == DataType.UserData ? v.UserData.Object : null;
        }

        public object GetObject(IntPtr L, int index, Type type)
        {
            return _checked(At(index) ?? DynValue.Nil, type);
        }

        public void Get<T>(IntPtr L, int index, out T value)
        {
            object o = GetObject(L, index, typeof(T));
            value = o == null ? default(T) : (T)o;
        }

        public T GetDelegate<T>(IntPtr L, int index) where T : class
        {
            return (T)GetObject(L, index, typeof(T));
        }

        /// <summary>
        /// L is ignored here; the value is appended to the current frame list instead of being
        /// pushed onto the stack of that state.
        /// </summary>
        public void Push(IntPtr L, object o)
        {
            Stack.Add(ToLua(o));
        }

        public void PushAny(IntPtr L, object o)
        {
            Stack.Add(ToLua(o));
        }

        public void PushUnityEngineColor(IntPtr L, UnityEngine.Color color)
        {
            Stack.Add(ToLua(color));
        }

        // Writes a changed struct back into the boxed value Lua holds at index.
        public void Update(IntPtr L, int index, object obj)
        {
            object target = FastGetCSObj(L, index);
            if (target == null || obj == null || target.GetType() != obj.GetType() || !obj.GetType().IsValueType)
            {
                return;
            }
            foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                field.SetValue(target, field.GetValue(obj));
            }
        }

        internal DynValue ToLua(object o)
        {
            DynValue source;
            switch (o)
            {
                case null: return DynValue.Nil;
                case DynValue v: return v;
                case LuaBase reference: return reference.Value;
                case string s: return DynValue.NewString(s);
                case byte[] bytes: return DynValue.NewString(Encoding.Latin1.GetString(bytes));
                case bool b: return DynValue.NewBoolean(b);
                case Enum e: return DynValue.NewNumber(Convert.ToInt64(e, CultureInfo.InvariantCulture));
                case Type t: return ClassOf(t);
                case Delegate d when mDelegateSources.TryGetValue(d, out source): return source;
                // Every primitive other than char, and also decimal, becomes a MoonSharp double.
                // XLua pushes a long as a Lua integer, but here a long beyond 2^53 loses
                // precision: 9007199254740993 arrives in Lua as 9007199254740992.
                case IConvertible c when o.GetType().IsPrimitive && !(o is char) || o is decimal:
                    return DynValue.NewNumber(c.ToDouble(CultureInfo.InvariantCulture));
            }
            if (o.GetType().IsValueType)
            {
                return UserData.Create(o, mObjectDescriptor);
            }
            return mObjects.GetValue(o, key => UserData.Create(key, mObjectDescriptor));
        }

        internal DynValue ClassOf(Type type)
        {
            DynValue cls;
            if (!mClasses.TryGetValue(type, out cls))
            {
                cls = UserData.CreateStatic(new CsDescriptor(this, type));
                mClasses[type] = cls;
            }
            return cls;
        }

        /// <summary>
        /// MoonSharp numbers carry no integer subtype, so a whole value prints without a fraction:
        /// 3.0 gives "3", where Lua 5.3 would print "3.0". Other values keep 14 significant digits,
        /// so 0.1+0.2 gives "0.3".
        /// </summary>
        internal static string NumberToString(double d)
        {
            if (Math.Floor(d) == d && Math.Abs(d) < 1e15)
            {
                return ((long)d).ToString(CultureInfo.InvariantCulture);
            }
            return d.ToString("G14", CultureInfo.InvariantCulture);
        }

        internal object ToCs(DynValue v, Type type)
        {
            object result;
            TryToCs(v, type, out result);
            if (result == null && type.IsValueType && Nullable.GetUnderlyingType(type) == null && type != typeof(void))
            {
                result = Activator.CreateInstance(type);
            }
            return result;
        }

        // Like ToCs, but a value that does not convert raises an error instead of giving the default.
        private object _checked(DynValue v, Type type)
        {
            object result;
            if (!TryToCs(v, type, out result) && !v.IsNil())
            {
                throw new InvalidCastException("cannot convert Lua " + v.Type + " to " + type);
            }
            return result ?? ToCs(v, type);
        }

        internal object ToObject(DynValue v)
        {
            switch (v.Type)
            {
                case DataType.Boolean: return v.Boolean;
                case DataType.String: return v.String;
                case DataType.Number:
                    // XLua returns a long for a Lua integer and a double for a float. Here the
                    // choice rests on the value alone, so 2.0 comes back as long 2, and 2.5 or
                    // 1e19 comes back as a double.
                    if (Math.Floor(v.Number) == v.Number && Math.Abs(v.Number) < 9e18)
                    {
                        return (long)v.Number;
                    }
                    return v.Number;
                case DataType.Table: return new LuaTable(this, v);
                case DataType.Function:
                case DataType.ClrFunction: return new LuaFunction(this, v);
                case DataType.UserData: return _userObject(v);
                case DataType.Tuple: return v.Tuple.Length > 0 ? ToObject(v.Tuple[0]) : null;
                default: return null;
            }
        }

        internal bool TryToCs(DynValue v, Type type, out object result)
        {
            result = null;
            if (type.IsByRef)
            {
                type = type.GetElementType();
            }
            if (v.Type == DataType.Tuple)
            {
                v = v.Tuple.Length > 0 ? v.Tuple[0] : DynValue.Nil;
            }
            Type u = Nullable.GetUnderlyingType(type) ?? type;
            if (v.IsNil())
            {
                return !type.IsValueType || u != type;
            }
            if (type == typeof(DynValue))
            {
                result = v;
                return true;
            }
            if (v.Type == DataType.UserData)
            {
                object o = _userObject(v);
                if (o != null && u.IsInstanceOfType(o))
                {
                    result = o;
                    return true;
                }
                return false;
            }
            // A Lua string is its bytes: one char a byte, or UTF-8 where a char does not fit in one.
            if (u == typeof(byte[]) && v.Type == DataType.String)
            {
                result = v.String.Any(c => c > 0xFF) ? Encoding.UTF8.GetBytes(v.String) : Encoding.Latin1.GetBytes(v.String);
                return true;
            }
            if (type == typeof(object))
            {
                result = ToObject(v);
                return true;
            }
            double d = v.Type == DataType.Number ? v.Number : double.NaN;
            if (v.Type == DataType.String && u != typeof(string) && !double.TryParse(v.String, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                d = double.NaN;
            }
            if (u == typeof(string))
            {
                result = v.Type == DataType.String ? v.String : v.Type == DataType.Number ? NumberToString(d) : null;
            }
            else if (u == typeof(bool))
            {
                result = v.Type == DataType.Boolean ? (object)v.Boolean : null;
            }
            else if ((u.IsEnum || u.IsPrimitive || u == typeof(decimal)) && !double.IsNaN(d))
            {
                bool integral = u != typeof(double) && u != typeof(float) && u != typeof(decimal);
                try
                {
                    result = u.IsEnum ? Enum.ToObject(u, (long)d) : Convert.ChangeType(integral ? (long)d : d, u, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                }
            }
            if (result != null || u.IsPrimitive || u.IsEnum || u == typeof(string) || u == typeof(decimal))
            {
                return result != null;
            }
            bool isFunction = v.Type == DataType.Function || v.Type == DataType.ClrFunction;
            if (u == typeof(LuaFunction) || u == typeof(LuaBase) && isFunction)
            {
                result = isFunction ? new LuaFunction(this, v) : null;
                return result != null;
            }
            if (typeof(Delegate).IsAssignableFrom(u))
            {
                result = isFunction ? _delegateFor(v, u) : null;
                return result != null;
            }
            if (v.Type != DataType.Table)
            {
                return false;
            }
            if (u == typeof(LuaTable) || u == typeof(LuaBase))
            {
                result = new LuaTable(this, v);
                return true;
            }
            return _tableToCs(v.Table, u, out result);
        }

        private bool _tableToCs(Table table, Type type, out object result)
        {
            result = null;
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                for (int i = 1; i <= table.Length; i++)
                {
                    list.Add(ToCs(table.Get(i), element));
                }
                result = type.IsArray ? list.GetType().GetMethod("ToArray").Invoke(list, null) : list;
                return true;
            }
            if (type.IsAbstract || (!type.IsValueType && type.GetConstructor(Type.EmptyTypes) == null))
            {
                return false;
            }
            result = Activator.CreateInstance(type);
            foreach (TablePair pair in table.Pairs)
            {
                object member = pair.Key.Type == DataType.String ? _member(type, pair.Key.String, false, true) : null;
                _setMember(member, result, pair.Value);
            }
            return true;
        }

        private static object _userObject(DynValue v)
        {
            return v.UserData.Object ?? v.UserData.Descriptor.Type;
        }

        // The same Lua function always yields the same delegate of a given type, so a removal finds what was added.
        private Delegate _delegateFor(DynValue function, Type delegateType)
        {
            object key = function.Type == DataType.Function ? (object)function.Function : function.Callback;
            Tuple<object, Type> cacheKey = Tuple.Create(key, delegateType);
            Delegate d;
            if (mDelegates.TryGetValue(cacheKey, out d))
            {
                return d;
            }
            MethodInfo invoke = delegateType.GetMethod("Invoke");
            ParameterExpression[] parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Func<object[], Type, object> bridge = (args, returnType) =>
            {
                DynValue result = Call(function, args);
                return returnType == typeof(void) ? null : ToCs(result, returnType);
            };
            Expression call = Expression.Invoke(Expression.Constant(bridge),
                Expression.NewArrayInit(typeof(object), parameters.Select(p => (Expression)Expression.Convert(p, typeof(object)))),
                Expression.Constant(invoke.ReturnType, typeof(Type)));
            Expression body = invoke.ReturnType == typeof(void) ? call : Expression.Convert(call, invoke.ReturnType);
            d = Expression.Lambda(delegateType, body, parameters).Compile();
            mDelegates[cacheKey] = d;
            mDelegateSources[d] = function;
            return d;
        }

        internal DynValue Call(DynValue function, object[] args)
        {
            DynValue[] values = (args ?? new object[0]).Select(a => ToLua(a)).ToArray();
            try
            {
                return Script.Call(function, values);
            }
            catch (Exception e) when (!(e is LuaException))
            {
                throw LuaException.From(e);
            }
        }

        internal DynValue RawIndex(DynValue table, DynValue key)
        {
            return Call(mIndexFn, new object[] { table, key });
        }

        internal void RawNewIndex(DynValue table, DynValue key, DynValue value)
        {
            Call(mNewIndexFn, new object[] { table, key, value });
        }

        internal TypeWrap BeginRegister(Type type, bool classPhase)
        {
            TypeWrap wrap;
            if (!mWraps.TryGetValue(type, out wrap) || wrap == null)
            {
                wrap = new TypeWrap();
                mWraps[type] = wrap;
            }
            Registering = wrap;
            RegisteringClass = classPhase;
            return wrap;
        }

        private TypeWrap _wrap(Type type)
        {
            TypeWrap wrap;
            if (mWraps.TryGetValue(type, out wrap))
            {
                return wrap;
            }
            _initModule(type.Module);
            Action<IntPtr> loader;
            if (mLoaders.TryGetValue(type, out loader))
            {
                loader(L);
            }
            mWraps.TryGetValue(type, out wrap);
            mWraps[type] = wrap;
            return wrap;
        }

        // Runs the module initializers of the assemblies built on this runtime (where generated registrations live).
        internal static void InitializeUsers()
        {
            _loadReferenced();
            string self = typeof(ObjectTranslator).Assembly.GetName().Name;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetReferencedAssemblies().Any(r => r.Name == self))
                {
                    _initModule(assembly.ManifestModule);
                }
            }
        }

        private static void _initModule(Module module)
        {
            lock (sInitializedModules)
            {
                if (!sInitializedModules.Add(module))
                {
                    return;
                }
            }
            RuntimeHelpers.RunModuleConstructor(module.ModuleHandle);
        }

        private DynValue _wrapCallback(lua_CSFunction function)
        {
            DynValue callback;
            if (!mCallbacks.TryGetValue(function, out callback))
            {
                callback = DynValue.NewCallback((ctx, args) => Guard(() => CallWrap(function, args.GetArray(0))));
                mCallbacks[function] = callback;
            }
            return callback;
        }

        // Reads an instance member (cls null) or a static one: the type's wrap entry, else reflection, walking base types.
        internal DynValue Index(Type cls, object obj, DynValue key)
        {
            string name = key.Type == DataType.String ? key.String : null;
            for (Type t = cls ?? obj.GetType(); t != null && name != null; t = t.BaseType)
            {
                TypeWrap wrap = _wrap(t);
                lua_CSFunction function;
                DynValue field;
                if (wrap == null)
                {
                    object member = _member(t, name, cls != null);
                    if (member != null)
                    {
                        return member is DynValue ? (DynValue)member : member is Type ? ClassOf((Type)member)
                            : ToLua(_invoke(() => member is FieldInfo ? ((FieldInfo)member).GetValue(obj) : ((PropertyInfo)member).GetValue(obj)));
                    }
                }
                else if ((cls == null ? wrap.Methods : wrap.ClassFuncs).TryGetValue(name, out function)
                    || cls == null && wrap.Meta.TryGetValue(name, out function))
                {
                    return _wrapCallback(function);
                }
                else if (cls != null && wrap.ClassFields.TryGetValue(name, out field))
                {
                    return field;
                }
                else if ((cls == null ? wrap.Getters : wrap.StaticGetters).TryGetValue(name, out function))
                {
                    return CallWrap(function, cls == null ? new[] { ToLua(obj) } : new DynValue[0]).ToScalar();
                }
            }
            Type nested = cls == null || name == null ? null : cls.GetNestedType(name);
            return nested != null ? ClassOf(nested) : DynValue.Nil;
        }

        // Sets an instance member (cls null) or a static one (a wrap's setter, else a field or property).
        internal void SetMember(Type cls, object obj, DynValue key, DynValue value)
        {
            string name = key.CastToString();
            for (Type t = cls ?? obj.GetType(); t != null; t = t.BaseType)
            {
                TypeWrap wrap = _wrap(t);
                lua_CSFunction function;
                if (wrap == null && _setMember(_member(t, name, cls != null), obj, value))
                {
                    return;
                }
                if (wrap != null && (cls == null ? wrap.Setters : wrap.StaticSetters).TryGetValue(name, out function))
                {
                    CallWrap(function, cls == null ? new[] { ToLua(obj), value } : new[] { value });
                    return;
                }
            }
            throw new ScriptRuntimeException("cannot set " + name + " on " + (cls ?? obj.GetType()).FullName);
        }

        internal DynValue Construct(Type type, IList<DynValue> args)
        {
            TypeWrap wrap = _wrap(type);
            if (wrap != null && wrap.Creator != null)
            {
                return CallWrap(wrap.Creator, args);
            }
            if (type.IsValueType && args.Count == 1)
            {
                return ToLua(Activator.CreateInstance(type));
            }
            return CallMethods(type.GetConstructors(), null, args, 1, type.FullName + " constructor");
        }

        internal DynValue ObjectMeta(object obj, string name)
        {
            lua_CSFunction function;
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                TypeWrap wrap = _wrap(t);
                if (wrap != null && wrap.Meta.TryGetValue(name, out function))
                {
                    return _wrapCallback(function);
                }
            }
            switch (name)
            {
                case "__eq":
                    return DynValue.NewCallback((ctx, args) => DynValue.NewBoolean(object.Equals(ToObject(args[0]), ToObject(args[1]))));
                case "__call":
                    Delegate d = obj as Delegate;
                    return d == null ? null : DynValue.NewCallback((ctx, args) =>
                        Guard(() => CallMethods(new MethodBase[] { d.GetType().GetMethod("Invoke") }, d, args.GetArray(0), 1, "delegate")));
                default:
                    return null;
            }
        }

        // A member of t (declared on t unless inherited): FieldInfo, PropertyInfo, a nested Type, or a method group's callback.
        private object _member(Type t, string name, bool isStatic, bool inherited = false)
        {
            string key = t.AssemblyQualifiedName + (isStatic ? "::" : ":") + (inherited ? "^" : "") + name;
            object member;
            if (mMembers.TryGetValue(key, out member))
            {
                return member;
            }
            BindingFlags flags = BindingFlags.Public | (inherited ? 0 : BindingFlags.DeclaredOnly) | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            MemberInfo[] found = t.GetMember(name, flags);
            MethodBase[] methods = found.OfType<MethodInfo>().Where(m => !m.IsGenericMethodDefinition).ToArray();
            member = found.FirstOrDefault(m => m is FieldInfo || m is PropertyInfo && ((PropertyInfo)m).GetIndexParameters().Length == 0);
            if (member == null && methods.Length > 0)
            {
                string title = t.FullName + "." + name;
                member = DynValue.NewCallback((ctx, args) => Guard(() =>
                {
                    DynValue[] values = args.GetArray(0);
                    object target = null;
                    int skip = 0;
                    if (values.Length > 0 && values[0].Type == DataType.UserData)
                    {
                        object self = _userObject(values[0]);
                        skip = isStatic ? (self == (object)t ? 1 : 0) : 1;
                        target = isStatic ? null : self;
                    }
                    if (!isStatic && !t.IsInstanceOfType(target))
                    {
                        throw new ScriptRuntimeException("call " + title + " with ':' on an instance");
                    }
                    return CallMethods(methods, target, values, skip, title);
                }));
            }
            if (member == null && isStatic)
            {
                member = t.GetNestedType(name);
            }
            mMembers[key] = member;
            return member;
        }

        private bool _setMember(object member, object obj, DynValue value)
        {
            FieldInfo field = member as FieldInfo;
            PropertyInfo property = member as PropertyInfo;
            if (field != null && !field.IsInitOnly && !field.IsLiteral)
            {
                field.SetValue(obj, _checked(value, field.FieldType));
                return true;
            }
            if (property != null && property.CanWrite)
            {
                _invoke(() => { property.SetValue(obj, _checked(value, property.PropertyType)); return null; });
                return true;
            }
            return false;
        }

        // Picks the overload whose parameters all accept the Lua arguments (best match first) and calls it;
        // ref/out parameters come back as extra results.
        internal DynValue CallMethods(MethodBase[] methods, object target, IList<DynValue> args, int skip, string title)
        {
            MethodBase best = null;
            object[] bestValues = null;
            int bestScore = -1;
            int count = args.Count;
            foreach (MethodBase method in methods)
            {
                ParameterInfo[] ps = method.GetParameters();
                object[] values = new object[ps.Length];
                int next = skip;
                int score = 0;
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++)
                {
                    if (ps[i].IsOut)
                    {
                        continue;
                    }
                    if (i == ps.Length - 1 && ps[i].IsDefined(typeof(ParamArrayAttribute)))
                    {
                        Type element = ps[i].ParameterType.GetElementType();
                        Array rest = Array.CreateInstance(element, Math.Max(0, count - next));
                        for (int j = 0; j < rest.Length && ok; j++)
                        {
                            object item;
                            ok = TryToCs(args[next++], element, out item);
                            rest.SetValue(item, j);
                        }
                        values[i] = rest;
                    }
                    else if (next < count)
                    {
                        // Only a string or nil matches a string parameter, so a number picks a numeric overload.
                        ok = (args[next].Type != DataType.Number || ps[i].ParameterType != typeof(string)) && TryToCs(args[next], ps[i].ParameterType, out values[i]);
                        score += _score(args[next++], ps[i].ParameterType);
                    }
                    else if (ps[i].HasDefaultValue)
                    {
                        values[i] = ps[i].DefaultValue;
                    }
                    else
                    {
                        ok = false;
                    }
                }
                if (ok && next >= count && score > bestScore)
                {
                    best = method;
                    bestValues = values;
                    bestScore = score;
                }
            }
            if (best == null)
            {
                throw new ScriptRuntimeException("invalid arguments to " + title + "!");
            }
            object result = _invoke(() => best is ConstructorInfo ? ((ConstructorInfo)best).Invoke(bestValues) : best.Invoke(target, bestValues));
            List<DynValue> results = new List<DynValue>();
            if (best is ConstructorInfo || ((MethodInfo)best).ReturnType != typeof(void))
            {
                results.Add(ToLua(result));
            }
            ParameterInfo[] parameters = best.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].ParameterType.IsByRef)
                {
                    results.Add(ToLua(bestValues[i]));
                }
            }
            return results.Count == 0 ? DynValue.Void : results.Count == 1 ? results[0] : DynValue.NewTuple(results.ToArray());
        }

        private static int _score(DynValue v, Type type)
        {
            if (type == typeof(object) || v.IsNil())
            {
                return 1;
            }
            if (v.Type == DataType.UserData)
            {
                object o = _userObject(v);
                return o != null && o.GetType() == type ? 4 : 2;
            }
            return v.Type == DataType.Number && (type == typeof(double) || type == typeof(float)) ? 3 : 2;
        }

        // C# exceptions become Lua errors (catchable by pcall), as in the generated wraps.
        internal static DynValue Guard(Func<DynValue> body)
        {
            try
            {
                return body();
            }
            catch (Exception e) when (!(e is InterpreterException))
            {
                throw new ScriptRuntimeException("c# exception:" + e);
            }
        }

        private static object _invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                if (inner is InterpreterException)
                {
                    throw new ScriptRuntimeException(((InterpreterException)inner).DecoratedMessage ?? inner.Message);
                }
                throw new ScriptRuntimeException("c# exception:" + inner);
            }
        }

        private DynValue _namespace(string path)
        {
            Table table = new Table(Script);
            Table meta = new Table(Script);
            meta["__index"] = DynValue.NewCallback((ctx, args) =>
            {
                DynValue key = args[1];
                if (key.Type != DataType.String)
                {
                    return DynValue.Nil;
                }
                string name = path.Length == 0 ? key.String : path + "." + key.String;
                Type type = FindType(name);
                DynValue result = type != null ? ClassOf(type) : _isNamespace(name) ? _namespace(name) : DynValue.Nil;
                if (!result.IsNil())
                {
                    table.Set(key, result);
                }
                return result;
            });
            table.MetaTable = meta;
            return DynValue.NewTable(table);
        }

        internal static Type FindType(string fullName)
        {
            lock (sTypes)
            {
                Type type;
                if (!sTypes.TryGetValue(fullName, out type))
                {
                    type = _findLoaded(fullName);
                    if (type == null && _loadReferenced())
                    {
                        type = _findLoaded(fullName);
                    }
                    if (type != null)
                    {
                        sTypes[fullName] = type;
                    }
                }
                return type;
            }
        }

        private static Type _findLoaded(string fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        private static bool _loadReferenced()
        {
            bool loaded = false;
            HashSet<string> names = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    if (names.Add(reference.Name))
                    {
                        try
                        {
                            Assembly.Load(reference);
                            loaded = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return loaded;
        }

        private static bool _isNamespace(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Any(a =>
            {
                try
                {
                    return a.GetTypes().Any(t => t.Namespace == name || t.Namespace != null && t.Namespace.StartsWith(name + "."));
                }
                catch (ReflectionTypeLoadException)
                {
                    return false;
                }
            });
        }
    }

    // How Lua sees a C# object (mClass null) or a class (CS.Ns.Type): every access goes to the translator.
    internal class CsDescriptor : IUserDataDescriptor
    {
        private readonly ObjectTranslator mTranslator;
        private readonly Type mClass;

        public CsDescriptor(ObjectTranslator translator, Type cls)
        {
            mTranslator = translator;
            mClass = cls;
        }

        public string Name
        {
            get { return mClass == null ? "CSObject" : mClass.FullName; }
        }

        public Type Type
        {
            get { return mClass ?? typeof(object); }
        }

        public DynValue Index(Script script, object obj, DynValue index, bool isDirectIndexing)
        {
            return ObjectTranslator.Guard(() => mTranslator.Index(mClass, obj, index));
        }

        public bool SetIndex(Script script, object obj, DynValue index, DynValue value, bool isDirectIndexing)
        {
            ObjectTranslator.Guard(() =>
            {
                mTranslator.SetMember(mClass, obj, index, value);
                return null;
            });
            return true;
        }

        public string AsString(object obj)
        {
            return mClass == null ? obj.ToString() : mClass.FullName;
        }

        public DynValue MetaIndex(Script script, object obj, string metaname)
        {
            if (mClass == null)
            {
                return mTranslator.ObjectMeta(obj, metaname);
            }
            return metaname == "__call" ? DynValue.NewCallback((ctx, args) => ObjectTranslator.Guard(() => mTranslator.Construct(mClass, args.GetArray(0)))) : null;
        }

        public bool IsTypeCompatible(Type type, object obj)
        {
            return type.IsInstanceOfType(obj);
        }
    }
}
