/*
 * Registers UI resources with Autofac and supplies a UI factory that redirects some control
 * resource paths. Every type in the start screen's assembly that carries a SceneResource attribute
 * is registered as itself and as its interfaces, externally owned. Shared popups, debug selectors,
 * banners and lobby-scoped repositories are registered the same way. CVSUIFactory is registered as
 * the UIFactory service, one per lifetime scope. Its path override maps a fixed set of shared
 * popup paths to this application's locations and passes every other path through unchanged.
 */
using Autofac;
using SF.Common.Screen;
using SF.Common.UI;
using BRITEVEX.Arena.Dev.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Gifts.View;
using BRITEVEX.Shared.InApp.Views;
using BRITEVEX.Shared.Payments.View;
using BRITEVEX.Shared.PersonalOffers.View;
using System.Linq;
using System.Reflection;
using BRITEVEX.Machines.Tournamania.Controllers;

namespace SOLMETOR.Modules
{
    public static class ResourcesModule
    {
        public static void Load(ContainerBuilder builder)
        {
            // Registered only under UIFactory, so CVSUIFactory itself cannot be resolved by its
            // concrete type; one instance is shared per lifetime scope.
            builder.RegisterType<CVSUIFactory>().As<UIFactory>().InstancePerLifetimeScope();

            // Popups
            builder.RegisterTypes(typeof(global::UI.Start.StartScreen).GetTypeInfo().Assembly.DefinedTypes
                .Where(t => t.GetCustomAttributes().OfType<SceneResourceAttribute>().Any())
                .Select(t => t.AsType()).ToArray())
                .AsImplementedInterfaces()
                .AsSelf()
                .ExternallyOwned();

            // debug
            builder.RegisterType<SelectorItem>().ExternallyOwned();
            // Debug popups are externally owned like the other views here, so the code that
            // resolves them is responsible for disposing them.
            builder.RegisterType<SelectorPopup>().ExternallyOwned();
            builder.RegisterType<ServicePopup>().ExternallyOwned();

            // shared Model and shared view
            builder.RegisterType<Slider>().ExternallyOwned();
            builder.RegisterType<SliderContainer>().ExternallyOwned();
            builder.RegisterType<ServicePopupContent>().ExternallyOwned();
            builder.RegisterType<BuyCoinsPopup>().ExternallyOwned();
            builder.RegisterType<GenericPopup>().ExternallyOwned();
            builder.RegisterType<GenericErrorPopup>().ExternallyOwned();
            builder.RegisterType<SmallGenericPopup>().ExternallyOwned();
            builder.RegisterType<SquareCloseButton>().ExternallyOwned();
            builder.RegisterType<BuyPersonalOfferPopup>().ExternallyOwned();


            // Exposed only through the panel view interface and shared within one lobby-screen
            // scope, so every lobby consumer gets the same panel.
            builder.RegisterType<SOLMETOR.Areas.Contests.ContestsPanelView>()
                .As<ITournamaniaPanelView>()
                .InstancePerMatchingLifetimeScope(BRITEVEX.Shared.GameScope.LobbyScreen);

            // No lifetime is given, so every resolve of the popups interface builds a new
            // ContestsPopups.
            builder.RegisterType<SOLMETOR.Areas.Contests.ContestsPopups>()
                .As<BRITEVEX.Machines.Tournamania.Controllers.ITournamaniaPopups>();


            builder.RegisterType<SOLMETOR.Areas.PaymentPage.SOLMETORInAppUserAction>().As<SOLMETOR.Areas.LobbyScreen.IInAppUserAction>();


            // Banners
            builder.RegisterType<LobbyBanner>().ExternallyOwned();
            builder.RegisterType<CasinoBanner>().ExternallyOwned();

            // Open generic registration: each closed BannersRepository<T> gets its own instance
            // per lobby-screen scope.
            builder.RegisterGeneric(typeof(BannersRepository<>)).InstancePerMatchingLifetimeScope(BRITEVEX.Shared.GameScope.LobbyScreen);

            builder.RegisterType<RoomSettingsRepository>().InstancePerMatchingLifetimeScope(BRITEVEX.Shared.GameScope.LobbyScreen);
        }
    }

    public class CVSUIFactory : UIFactory
    {
        public CVSUIFactory(SF.Common.UI.SceneFactory sceneFactory, SF.Common.Resources.IResourceManager resMgr,
            ScreenSettings screenSettings, Autofac.IComponentContext serviceLocator)
            : base(sceneFactory, resMgr, screenSettings, serviceLocator){}


        /// <summary>
        /// Gets the default path for control type T from the base factory and swaps it when it
        /// matches a known key. For example, "Popups/sceneGenericPopup@.object" becomes
        /// "UI/Common/sceneGenericPopupSloto.object".
        /// </summary>
        protected override string GetControlResourcePath<T>()
        {
            string controlResourcePath = base.GetControlResourcePath<T>();

            switch (controlResourcePath)
            {
                case "Popups/sceneScrollBarBg.object":
                    return @"UI/Common/sceneScrollBarBg.object";

                case "Popups/sceneScrollBarSlider.object":
                    return @"UI/Common/sceneScrollBarSlider.object";

                case "Popups/ServicePopup/sceneServerSelectionItem.object":
                    return @"debug/Popups/sceneServerSelectionItem.object";

                // Matching is an exact, case-sensitive string comparison; several keys contain "@"
                // while the returned paths do not.
                case "Popups/ServicePopup/sceneServerSelectionPopup@.object":
                    return @"debug/Popups/sceneServerSelectionPopup.object";

                case "Popups/ServicePopup/sceneServicePopup@.object":
                    return @"debug/Popups/sceneServicePopup.object";

                case "Popups/ServicePopup/sceneServicePopupContent.object":
                    return @"debug/Popups/sceneServicePopupContent.object";

                case "Popups/PaymentPage/sceneBuyCoinsPopup@.object":
                    return @"UI/Popups/PaymentPage/sceneBuyCoinsPopup.object";

                case "Popups/sceneGenericPopup@.object":
                     return @"UI/Common/sceneGenericPopupSloto.object";

                case "Popups/sceneSmallGenericPopup@.object":
                    return @"UI/Common/sceneSmallGenericPopupSloto.object";

                case "Popups/sceneGeneralErrorPopup@.object":
                    return @"UI/Common/sceneGeneralErrorPopup.object";

                case "Popups/LobbyPopups/sceneCloseButtonSquare.object":
                    return @"UI/Common/sceneCloseButtonSquare.object";

            }

            // Any path not listed, including a null one, is returned as the base gave it.
            return controlResourcePath;
        }
    }

}
