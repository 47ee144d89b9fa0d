/*
 * Reads a named camera's settings into a PropertyBag of named options and writes single options
 * back by the same names. The constructor stores the owner and name, reads the camera once and
 * subscribes to the bag's PropertyChanged. UpdateCameraProperty dispatches on the option name. The
 * From and To positions become one float option per component, while Up Axis and World Up Axis
 * stay whole Vector options.
 */
namespace Havok.Vdb
{
    public unsafe partial class CameraProperties
    {
        /// <summary>
        /// Builds the options from the named camera's current values. Writing an option applies it
        /// through OnPropertyChanged.
        /// </summary>
        internal CameraProperties(RenderSurface owner, string name)
        {
            _Owner = owner;
            _Name = name;
            _Options = new PropertyBag();

            // getCamera reads _Owner and _Name, so both must be assigned above before this call.
            var camera = getCamera();
            // From and To are read once here so their X, Y and Z can become separate float options
            // below.
            var from = VdbInterop.ReadVector(VdbInterop.hkgCamera_getFrom(camera));
            var to = VdbInterop.ReadVector(VdbInterop.hkgCamera_getTo(camera));

            // Each name added here must match a case label in UpdateCameraProperty exactly. That
            // switch has no default, so a misspelled name would be written to the camera nowhere.
            _Options.Add("Invert Y", VdbInterop.hkgCamera_getInvertY(camera));
            _Options.Add("Up Axis", VdbInterop.ReadVector(VdbInterop.hkgCamera_getUp(camera)));
            _Options.Add("World Up Axis", VdbInterop.ReadVector(VdbInterop.hkgCamera_getWorldUp(camera)));
            _Options.Add("Near Plane", VdbInterop.hkgCamera_getNear(camera));
            _Options.Add("Far Plane", VdbInterop.hkgCamera_getFar(camera));
            _Options.Add("Field of View", VdbInterop.hkgCamera_getFOV(camera));
            _Options.Add("Perspective Mode", VdbInterop.hkgCamera_getPerspective(camera));
            _Options.Add("Left Handed Coordinate System", VdbInterop.hkgCamera_getLeftHanded(camera));
            _Options.Add("Look Sensitivity", VdbInterop.hkgCamera_getLookSensitivity(camera));
            _Options.Add("From X", from.X);
            _Options.Add("From Y", from.Y);
            _Options.Add("From Z", from.Z);
            _Options.Add("To X", to.X);
            _Options.Add("To Y", to.Y);
            _Options.Add("To Z", to.Z);

            // The handler is attached only after every option exists, so the Adds above are not
            // handled by OnPropertyChanged.
            _Options.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// The native camera of this name.
        /// </summary>
        private hkgCamera* getCamera()
        {
            // The camera is looked up through the owner by name on every call; no camera pointer
            // is kept between calls.
            return Hkg.hkgVdbCameraInfo_getCamera(_Owner.GetCameraInfo(_Name));
        }

        /// <summary>
        /// Writes one option into camera. The value has the type the option was built with.
        /// </summary>
        private void UpdateCameraProperty(hkgCamera* camera, hkgViewport* viewport, string propertyName, object value)
        {
            // The casts assume each value keeps the boxed type its option was added with. An
            // unmatched name does nothing.
            switch (propertyName)
            {
                case "Invert Y": VdbInterop.hkgCamera_setInvertY(camera, (bool)value); break;
                // The axis is written into the vector storage that getUp returns; no setter is
                // called.
                case "Up Axis": Module1.WriteVector((Vector)value, VdbInterop.hkgCamera_getUp(camera)); break;
                case "World Up Axis": Module1.WriteVector((Vector)value, VdbInterop.hkgCamera_getWorldUp(camera)); break;
                case "Near Plane": VdbInterop.hkgCamera_setNear(camera, (float)value); break;
                case "Far Plane": VdbInterop.hkgCamera_setFar(camera, (float)value); break;
                case "Field of View": VdbInterop.hkgCamera_setFOV(camera, (float)value); break;
                case "Perspective Mode": VdbInterop.hkgCamera_setPerspective(camera, (bool)value); break;
                case "Left Handed Coordinate System": VdbInterop.hkgCamera_setLeftHanded(camera, (bool)value); break;
                case "Look Sensitivity": VdbInterop.hkgCamera_setLookSensitivity(camera, (float)value); break;
                // Each case writes one float component of the stored vector in place. For example,
                // "From Y" = 2.5 sets component 1 of From and leaves X and Z as they were.
                case "From X": *Module1.hkVector4f_getWritableComponent(VdbInterop.hkgCamera_getFrom(camera), 0) = (float)value; break;
                case "From Y": *Module1.hkVector4f_getWritableComponent(VdbInterop.hkgCamera_getFrom(camera), 1) = (float)value; break;
                case "From Z": *Module1.hkVector4f_getWritableComponent(VdbInterop.hkgCamera_getFrom(camera), 2) = (float)value; break;
                case "To X": *Module1.hkVector4f_getWritableComponent(VdbInterop.hkgCamera_getTo(camera), 0) = (float)value; break;
                case "To Y": *Module1.hkVector4f_getWritableComponent(VdbInterop.hkgCamera_getTo(camera), 1) = (float)value; break;
                case "To Z": *Module1.hkVector4f_getWritableComponent(VdbInterop.hkgCamera_getTo(camera), 2) = (float)value; break;
            }
        }
    }
}
